/*
 * Shows the purchasable token packs for a car or weapon id set by ShowPacksForItemId, or a single
 * unlock pack when that car is still locked, and buys the chosen pack through Purchaser. Enabling
 * starts DoStart, which keeps a blocker up until the purchaser is initialized and an id is
 * present, so the id may be set before or after the screen is enabled. Disabling clears the id, so
 * each opening needs a fresh ShowPacksForItemId call. A purchase click, the close button or the
 * tap button hides the screen through Gui.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DesertWars;
using DraviBex;
using DraviBex.Localization;
using DraviBex.PremiumShop;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using System.Collections;
using System.Text;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class TokenPacksScreen : MonoBehaviour
{
	[SerializeField]
	private RectTransform _screenContainer;

	[SerializeField]
	private Button _closeButton;

	[SerializeField]
	private Button _onTapButton;

	[SerializeField]
	private TokenPackItem prefab;

	[SerializeField]
	private TokenPackItem unlockPrefab;

	private TokenPackItem[] packItems = new TokenPackItem[3];

	[SerializeField]
	private GameObject _blocker;

	[Dependency]
	private Rarity rarity;

	[Dependency]
	private LocalizationData _localizationData;

	[Dependency]
	private Purchaser _purchaser;

	[Dependency]
	private Definitions _defs;

	[Dependency]
	private SpritesDatabase _spriteDatabase;

	[Dependency]
	private Gui _gui;

	[Dependency]
	private Rarity _rarity;

	[Dependency]
	private CarsModule _carsModule;

	[Dependency]
	private GameStatisticsModule _gameStatisticsModule;

	private StringBuilder _stringBuilder = new StringBuilder(64, 64);

	private BankCardsDef[] currentPacks;

	private BankCardsDef currentPack;

	private string priceFormat = "<color=#74E3E8FF>{0}</color> {1}";

	private string _itemId;

	private bool _blocked = true;

    [ContextMenu("TestBlocker")]
    public void TestBlocker ()
    {
        _blocked = false;
    }

	private void Awake()
	{
		ContainerHolder.Container.BuildUp(this);
		// Passing true includes inactive children, so buttons in the hidden layout also get the
		// click sound.
		Button[] componentsInChildren = GetComponentsInChildren<Button>(true);
        foreach (Button obj in componentsInChildren)
        {
            obj.onClick.AddListener(delegate
            {
                MasterAudio.PlaySound("UiClick", 1f, null, 0f, null, null, false, false);
            });
        }
        _closeButton.onClick.AddListener(Close);
        _onTapButton.onClick.AddListener(Close);
	}

	private void OnEnable ()
	{
		StartCoroutine(DoStart());
	}

	private IEnumerator DoStart ()
    {
		// The template stays hidden, and only its clones are shown.
		prefab.gameObject.SetActive(value: false);
        while (!_purchaser.IsInitialized() || string.IsNullOrEmpty(_itemId))
        {
            _blocker.SetActiveFast(true);
            yield return null;
        }

        // Unlocked items get the three-pack layout and locked ones get the single unlock pack, and
        // each branch sets its own container width.
        if (_carsModule.IsCarUnlocked(_itemId))
		{
			prefab.transform.parent.gameObject.SetActive(value: true);
			unlockPrefab.gameObject.SetActive(value: false);
			_screenContainer.sizeDelta = new Vector2(-560f, _screenContainer.rect.height);
			// Clones left from an earlier opening are destroyed before rebuilding, so repeated
			// enables don't stack pack items.
			for (int i = packItems.Length - 1; i >= 0; i--)
			{
				if (packItems[i] != null && packItems[i].enabled)
				{
					Destroy(packItems[i].gameObject);
				}
			}
			for (int j = 0; j < 3; j++)
			{
				packItems[j] = Instantiate(prefab, prefab.transform.parent);
				packItems[j].gameObject.SetActive(value: true);
				// The index is copied into a per-iteration local so each listener captures its own
				// index rather than the shared loop variable.
				int id = j;
                packItems[j].button.onClick.AddListener(delegate
                {
                    OnPackClick(id);
                });
			}
			DoShow(_itemId);
		}
		else
		{
			prefab.transform.parent.gameObject.SetActive(value: false);
			unlockPrefab.gameObject.SetActive(value: true);
			_screenContainer.sizeDelta = new Vector2(-1000f, _screenContainer.rect.height);
			DoShowUnlockPack(_itemId);
		}
		_blocker.SetActiveFast(false);
	}

	private void OnDestroy()
	{
		_closeButton.onClick.RemoveAllListeners();
        _onTapButton.onClick.RemoveAllListeners();
    }

	private void OnDisable()
	{
		_itemId = string.Empty;
        // DoShowUnlockPack adds this listener each time it runs, so removing it here keeps repeat
        // openings from firing several purchases per click.
        unlockPrefab.button.onClick.RemoveListener(OnUnlockPackClick);
    }

	private void Close()
	{
		_gui.Hide(gameObject, false);
	}

	public void ShowPacksForItemId(string id)
	{
		_itemId = id;
	}

	private void DoShow(string id)
	{
        // Packs for the id are sorted by Amount, ascending. The loop below reads indices 0 to 2,
        // so at least three packs are expected.
        currentPacks = (from p in _defs.BankCardsDefs
                        where p.ItemId == id
                        orderby p.Amount
                        select p).ToArray();
		// The id is looked up among cars first, then weapons, to get the icon and the rarity
		// colour.
		BaseItem baseItem = _defs.CarDefs.FirstOrDefault((CarDef c) => c.Id == id);
		if (baseItem == null)
		{
			baseItem = _defs.WeaponDefs.FirstOrDefault((WeaponDef w) => w.Id == id);
		}
        for (int i = 0; i < 3; i++)
        {
            TokenPackItem packItem = packItems[i];
            // Icons grow with pack index, giving scales of 1.0, 1.1 and 1.2.
            packItem.icon.transform.localScale = Vector3.one * (1f + i / 10f);
            packItem.icon.sprite = _spriteDatabase.GetSprite(baseItem.Icon);
            packItem.blur.color = _rarity.GetRarity(baseItem.Rarity).ColorWithAlpha;
            // The shared builder is cleared before each text so earlier contents don't carry into
            // the next label.
            _stringBuilder.Length = 0;
            packItem.packAmountText.SetText(_stringBuilder.ConcatFormat("х{0}", currentPacks[i].Amount));
            if (currentPacks[i].FreeAmount > 0)
            {
                _stringBuilder.Length = 0;
                _stringBuilder.Append("+");
                // The free amount is formatted through the localized n_free string, after a
                // leading plus sign.
                packItem.packFreeAmountText.SetText(_stringBuilder.ConcatFormat(_localizationData.Get("n_free"), currentPacks[i].FreeAmount));
            }
            else
            {
                packItem.packFreeAmountText.text = string.Empty;
            }
            _stringBuilder.Length = 0;
            // The price string is split on a space into two parts for the format, so it must
            // contain at least one space or price[1] is out of range.
            string[] price = _purchaser.GetPriceString(currentPacks[i].Id, 1m).Split(' ');
            packItem.priceText.SetText(_stringBuilder.ConcatFormat(priceFormat, price[0], price[1]));
        }
    }

	private void DoShowUnlockPack(string id)
	{
		// Takes the first pack for this id that is flagged as an unlock pack; when none exists, it
		// is only logged.
		currentPack = _defs.BankCardsDefs.FirstOrDefault((BankCardsDef p) => p.ItemId == id && p.IsUnlockPack);
		if (currentPack == null)
		{
			Debug.LogError("missing unlock pack for item " + id);
		}
		BaseItem baseItem = _defs.CarDefs.FirstOrDefault((CarDef c) => c.Id == id);
		if (baseItem == null)
		{
			baseItem = _defs.WeaponDefs.FirstOrDefault((WeaponDef w) => w.Id == id);
		}
		unlockPrefab.icon.sprite = _spriteDatabase.GetSprite(baseItem.Icon);
		unlockPrefab.blur.color = _rarity.GetRarity(baseItem.Rarity).ColorWithAlpha;
        unlockPrefab.button.onClick.AddListener(OnUnlockPackClick);
		_stringBuilder.Length = 0;
		string[] price = _purchaser.GetPriceString(currentPack.Id, 1m).Split(' ');
		unlockPrefab.priceText.SetText(_stringBuilder.ConcatFormat(priceFormat, price[0], price[1]));
	}

	private void OnPackClick(int packId)
	{
		_purchaser.BuyProductID(currentPacks[packId].Id);
		if (_carsModule.IsCarUnlocked(_itemId))
		{
			// The analytics label records whether the purchase came from the unlocked-car flow or
			// from the unlock flow.
			GameStatistics.OnShopItemClick(currentPacks[packId].Id, "NotEnoughCarTokens", _gameStatisticsModule.GetTotalSessions());
		}
		else
		{
			GameStatistics.OnShopItemClick(currentPacks[packId].Id, "UnlockCar", _gameStatisticsModule.GetTotalSessions());
		}
		_gui.Hide(gameObject, false);
	}

	private void OnUnlockPackClick()
	{
		_purchaser.BuyProductID(currentPack.Id);
		_gui.Hide(gameObject, false);
	}
}
