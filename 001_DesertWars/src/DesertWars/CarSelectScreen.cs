/*
 * Shows a garage panel where the player picks a car, puts it into a squad slot, unlocks it or
 * upgrades it. Awake creates one ItemView per in-game car definition and hooks its select, equip
 * and buy events. OnEnable subscribes to module events and picks the car in the current squad
 * slot; FullRedraw then sets up every item view again and UpdateButtons fills the stats, button
 * state and rarity colours for _selectedItemView. Selection state is shared through
 * _selectedItemView, target, the static MainMenuCameraController.slotId and the static GarageCar.
 * When tokens run short, the token shop opens and the selection is restored when the player comes
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviBex;
using UnityEngine;
using UnityEngine.UI;
using DraviBex.SharedLogicClient;
using DraviBex.Serialization;
using UnityDI;
using DG.Tweening;
using TMPro;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;

namespace DesertWars
{
	public class CarSelectScreen : MonoBehaviour, IScreen
	{
		/// <summary>
		/// Static car model that OnSelect rebuilds with the chosen car and its main weapon;
		/// OnEnable runs the first selection only once this has been set.
		/// </summary>
		public static BodyChanger GarageCar;
		/// <summary>
		/// Dependency fields are filled by ContainerHolder.Container.BuildUp at the start of Awake,
		/// so they are null before Awake runs.
		/// </summary>
		[Dependency] private CarsModule _carsModule;
		[Dependency] private WeaponsModule _weaponsModule;
		[Dependency] private TutorialModule _tutorialModule;
		[Dependency] private MoneyModule _moneyModule;
		[Dependency] private Gui _gui;
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private SpritesDatabase _spriteDatabase;
		[Dependency] private SharedTime _sharedTime;
		[Dependency] private Rarity _rarity;
		[Dependency] private UpgradesModule _upgradesModule;
		[Dependency] private DraviBex.SharedLogic.Definitions _definitions;
		[Dependency] private DialogUtils _dialogUtils;
		[Dependency] private DesertWarsNotificationsManager _notificationsManager;
		[Dependency] private DesertWarsOffersModule _offersModule;
		[Dependency] private SwitchCamerasWithAnim _switchCamerasWithAnim;

		#region View fields

		[SerializeField] private Button _weaponButton;
		[SerializeField] private Image _abilityIcon;

		[Header("LockByTokens")]
		[SerializeField] private Button _upgradeButton;
		[SerializeField] private TextMeshProUGUI _upgradeButtonText;
		[SerializeField] private GameObject _weaponBlock;
		[SerializeField] private SquadPage _squad;

		[Header("Things to color with rarity")]
		[SerializeField] private Image[] _rarityImages;
		[SerializeField] private TextMeshProUGUI[] _rarityTexts;
		[SerializeField] private Image _weaponUnderline;

		[Header("Text Fields")]
		[SerializeField] private TextMeshProUGUI _description;
		[SerializeField] private TextMeshProUGUI _abilities;
		[SerializeField] private TextMeshProUGUI _weaponAbilities;
		[SerializeField] private TextMeshProUGUI _name;
		[SerializeField] private TextMeshProUGUI _weaponName;

		[SerializeField] private ItemView _itemViewPrefab;
		[SerializeField] private RectTransform _container;
		[SerializeField] private RectTransform _scrollRectTransform;
		[SerializeField] private GridLayoutGroup _grid;

		[SerializeField] private float wideScreenScrollXPos;

		#endregion

		private readonly Vector3 _res22Scale = new Vector3(0.8f, 0.8f, 1f);
		private Vector3 _gridSpacing22 = new Vector2(-40, 15);

		[SerializeField] private UpgradeMarker _upgradeMarker;
		[Header("Offer Banner")]
		[SerializeField] private PackageOfferBanner _offerBanner;

		private CarUpgradeDef _currUpgradeDef;
		private CarUpgradeDef _nextUpgrade;
		private ItemView _selectedItemView;

		private SimpleButton _weaponBtn;
		private readonly StringBuilder _stringBuilder = new StringBuilder(64);
		/// <summary>
		/// One view per in-game CarDefs entry, in the same order; FullRedraw relies on this index
		/// match when it calls Setup on each view again.
		/// </summary>
		private readonly List<ItemView> _items = new List<ItemView>();
		private string _parameterFormat = "<size=18>{0}</size>\n<size=24><b>{1}</b></size>{2}";

		/// <summary>
		/// Weapon ids that get a fire-rate line in UpdateButtons; an id in neither this list nor
		/// _beams only logs an error and gets no such line.
		/// </summary>
		private List<string> _firearms = new List<string>()
		{
			"MowerGun",
			"Vulcan",
			"Sniper",
			"ShotGun",
			"SoloGun",
			"Seeker",
			"PlasmaGun",
			"RailGun"
		};

		private List<string> _beams = new List<string>()
		{
			"LaserImpulse",
			"LightningGun",
			"PlasmaBeam",
			"PlasmaBeamHeavy",
			"FlameRed"
		};

		private ScrollRect _scrollRect;

		/// <summary>
		/// RectTransform of the last selected item view; SetupGrid scrolls to it, and OnDisable
		/// clears it.
		/// </summary>
		public RectTransform target;
		private void Awake()
		{
			// Must run before _definitions is read on the next lines, because injection fills it.
			ContainerHolder.Container.BuildUp(this);
			_scrollRect = _scrollRectTransform.GetComponent<ScrollRect>();
			_weaponBtn = _weaponButton.GetComponent<SimpleButton>();
			var carDefs = _definitions.CarDefs;
			for (var i = 0; i < carDefs.Count; i++)
			{
				var carDef = carDefs[i];
				// Cars not marked as in game get no view, and FullRedraw skips them with the same
				// test so indices stay aligned.
				if (!carDef.IsInGame) continue;
				var itemView = Instantiate(_itemViewPrefab, _container, false);
				var def = _definitions.CarDefDict[carDef.Id];
				itemView.Setup(def);
				itemView.AddTutorialStepsToButtons();
				itemView.OnSelect += OnSelect;
				itemView.OnEquip += AskEquip;
				itemView.OnBuyNow += UnlockCar;
				_items.Add(itemView);
			}
			UpdateOffers();
		}
		
		/// <summary>
		/// These two subscriptions live from Start to OnDestroy, so they stay active while the
		/// screen is disabled, unlike the ones made in OnEnable.
		/// </summary>
		private void Start()
		{
			_localizationData.OnChangeLocale += UpdateOffers;
			_squad.SlotSelectionChanged += OnSlotSelectionChanged;
		}

		void OnEnable()
		{
			_carsModule.OnUnlockCompleted.Subscribe(OnCarUnlocked);
			_moneyModule.OnTokenChanged.Subscribe(FullRedraw);

			_upgradesModule.OnUpgradeStarted.Subscribe(OnCarUpgradeStarted);
			_upgradesModule.OnUpgradeFinished.Subscribe(OnCarUpgradeFinished);
			_offersModule.OfferListChanged.Subscribe(UpdateOffers);
			
			_gui.OnChangeScreen += OnScreenChanged;
			// Highest selectable slot. With 3 cars in the squad and 4 unlocked slots, maxIndex is
			// 3, so the first empty slot can be chosen; with 3 unlocked slots it drops to 2.
			var carsInSquad = _carsModule.CarsInSquad.Length;
			var maxIndex = carsInSquad;
			if (_carsModule.UnlockedSlots <= carsInSquad)
				maxIndex = carsInSquad - 1;

			
			MainMenuCameraController.slotId = Mathf.Clamp(MainMenuCameraController.slotId, 0, maxIndex);
			var selectedCar = _carsModule.SquadSlots[MainMenuCameraController.slotId];
			// An empty slot falls back to the highest-index filled slot; if every slot is empty,
			// selectedCar stays empty and no item view matches.
			if (string.IsNullOrEmpty(selectedCar))
			{
				var squadSlots = _carsModule.SquadSlots;
				for (int i = squadSlots.Length - 1; i >= 0; i--)
				{
					if (!string.IsNullOrEmpty(squadSlots[i]))
					{
						selectedCar = squadSlots[i];
						break;
					}
				}
			}

			_selectedItemView = _items.FirstOrDefault(i => i.ItemId == selectedCar);
			
			_description.fontSizeMax = _localizationData.IsAsian ? 30 : 22;

			if (GarageCar != null)
			{
				OnSelect(_selectedItemView, true);
			}
			UpdateSelectedCarWeapon(selectedCar);

			// Inside this tutorial range, Golf is forced as the selection and tutorial arrows are
			// added to the weapon and upgrade buttons. Finishing the upgrade step selects Golf
			// again.
			if(Tutorial.CurrentStep >= TutorialStep.OpenCarSelectScreen && Tutorial.CurrentStep < TutorialStep.SelectWeapon3)
			{
				OnSelect("Golf");
				var t = _weaponButton.gameObject.AddComponent<Tutorial>();
				t.Setup( TutorialStep.ClickWeaponButton, Tutorial.ArrowSide.Right);
				var u = _upgradeButton.gameObject.AddComponent<Tutorial>();
				u.Setup(TutorialStep.ClickUpgradeButton, Tutorial.ArrowSide.Right);
				u.OnCompleteAction = () => OnSelect("Golf");
			}

			// Scrolling is locked only during the step that asks the player to tap the first car.
			_scrollRect.enabled = Tutorial.CurrentStep != TutorialStep.ClickOnFirstCar;

			// UpdateButtons reads _selectedItemView.ItemId, so a view must have been found above.
			FullRedraw();
			UpdateOffers();
		}

		/// <summary>
		/// Undoes each OnEnable subscription. DOKill(true) completes any running tweens on the
		/// container before the screen goes away.
		/// </summary>
		private void OnDisable()
		{
			_carsModule.OnUnlockCompleted.Unsubscribe(OnCarUnlocked);
			_moneyModule.OnTokenChanged.Unsubscribe(FullRedraw);

			_upgradesModule.OnUpgradeStarted.Unsubscribe(OnCarUpgradeStarted);
			_upgradesModule.OnUpgradeFinished.Unsubscribe(OnCarUpgradeFinished);
			_offersModule.OfferListChanged.Unsubscribe(UpdateOffers);
			if(_gui != null)
				_gui.OnChangeScreen -= OnScreenChanged;
			target = null;
			_container.DOKill(true);
		}

		private void OnDestroy()
		{
			_localizationData.OnChangeLocale -= UpdateOffers;
			_squad.SlotSelectionChanged -= OnSlotSelectionChanged;
		}



		/// <summary>
		/// Scrolls so the item sits near the middle, but only after the tutorial is done. With d =
		/// 1000, 5 items and an 800-wide screen, itemWidth is 200. Index 2 gives itemPosX 500, and
		/// InverseLerp(400, 600, 500) = 0.5, so the tween runs to the middle over 0.5 s.
		/// </summary>
		private void TweenSlotItemToCenter(ItemView item)
		{
			if (!_tutorialModule.TutorialCompleted)
				return;
			if (_items.Count == 0)
			{
				Debug.LogError("Cant tween scrollview, empty items list");
				return;
			}

			float d;
	        Vector2 sizeDelta = _container.sizeDelta;
			d = sizeDelta.x;
			_scrollRect.StopMovement();
			// The container width can still read 0 before layout has run, so it is estimated from
			// the grid cell width plus spacing times the item count.
			if (d == 0)
			{
				GridLayoutGroup grid = _container.GetComponent<GridLayoutGroup>();
				d = (grid.cellSize.x + grid.spacing.x) * _items.Count;
			}

			int halfScreenWidth = Screen.currentResolution.width / 2;
			float itemWidth = d / _items.Count;
			float itemPosX = (0.5f + _items.IndexOf(item)) * itemWidth;
			float posX = Mathf.InverseLerp(halfScreenWidth, d - halfScreenWidth, itemPosX);
			posX = Mathf.Clamp01(posX);
			DOTween.To(() => _scrollRect.horizontalNormalizedPosition, value => { _scrollRect.horizontalNormalizedPosition = value; }, posX, 0.5f).SetEase(Ease.OutQuad);
		}

		/// <summary>
		/// Walks CarDefs with the same IsInGame filter as Awake, so itemIndex points at the view
		/// built for that car; UpdateButtons then needs a selected view.
		/// </summary>
		private void FullRedraw()
		{
			var carDefs = _definitions.CarDefs;
			var itemIndex = 0;
			for (var i = 0; i < carDefs.Count; i++)
			{
				var carDef = carDefs[i];
				if (!carDef.IsInGame) continue;
				_items[itemIndex++].Setup(_definitions.CarDefDict[carDef.Id]);
			}
			UpdateButtons();
			_squad.UpdateSlots();
		}

		/// <summary>
		/// Shows the banner only when a StarterPack offer exists. It runs again on locale changes
		/// and offer list changes.
		/// </summary>
		private void UpdateOffers()
		{
			OfferState def;
			bool showOffer = _offersModule.TryGetOfferOfType(OfferType.StarterPack, out def);
			if (showOffer)
			{
				_offerBanner.gameObject.SetActive(true);
				_offerBanner.SetOffer(def);
			}
			else
			{
				_offerBanner.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Aspect below 1.45 (4:3 is 1.33) uses two rows centred in the scroll area with scrolling
		/// off, and the height fits two cells plus spacing. Wider screens (16:9 is 1.78) use one
		/// scrolling row anchored top-left in the viewport.
		/// </summary>
		private void SetupGrid()
		{
			var aspect = (float)Screen.width / Screen.height;
			bool showOneLine = aspect < 1.45f;
			_grid.constraintCount = showOneLine ? 2 : 1;
			_grid.CalculateLayoutInputVertical();
			RectTransform transform = _grid.GetComponent<RectTransform>();
			ScrollRect scrollRect = _scrollRectTransform.GetComponent<ScrollRect>();

			scrollRect.enabled = !showOneLine;
			if (showOneLine)
			{
				transform.anchorMin = new Vector2(0.5f, 0.5f);
				transform.anchorMax = new Vector2(0.5f, 0.5f);
				transform.pivot = new Vector2(0.5f, 0.5f);
				transform.SetParent(_scrollRectTransform);
				transform.anchoredPosition = Vector2.zero;
				var oneLinesize = _scrollRectTransform.sizeDelta;
				oneLinesize.y = _grid.padding.top + _grid.cellSize.y * 2 + _grid.spacing.y;
				_scrollRectTransform.sizeDelta = oneLinesize;
				scrollRect.content.anchoredPosition = Vector2.zero;
				return;
			}

			transform.anchorMin = new Vector2(0f, 1f);
			transform.anchorMax = new Vector2(0f, 1f);
			transform.pivot = new Vector2(0f, 1f);
			transform.SetParent(scrollRect.viewport);
			var size = _scrollRectTransform.sizeDelta;
			// Aspect between 1.85 and 2 takes its width from the serialized wideScreenScrollXPos.
			if (aspect > 1.85 && aspect < 2f)
			{
				size.x = wideScreenScrollXPos;
			}
			else if (aspect >= 2f)
			{
				size.x = 2f;
			}
			else
			{
				size.x = 2f;
			}

			size.y = _grid.padding.top + _grid.cellSize.y;
			_scrollRectTransform.sizeDelta = size;


			if (target == null)
			{
				transform.anchoredPosition = Vector2.zero;
				scrollRect.content.anchoredPosition = Vector2.zero;
				return;
			}

			// Offsets the grid so the target item starts half a view width from the left. With
			// cell 200, spacing 20, index 3 and view width 800, itemPosX = 660 − 400 = 260 and the
			// grid moves to x = −260.
			var index = _items.IndexOf(target.GetComponent<ItemView>());
			var halfScreenWidth = _scrollRectTransform.rect.width / 2;
			var itemPosX = _grid.cellSize.x * index + _grid.spacing.x * index - halfScreenWidth;
			transform.anchoredPosition = new Vector2(-itemPosX, 0);
			scrollRect.content.anchoredPosition = Vector2.zero;
		}

		/// <summary>
		/// Coming back from the token shop selects again the car that was selected when the shop
		/// was opened here, because the shop can change the selection (the upgrade dialog opens
		/// it too, and then nothing was kept).
		/// </summary>
		private void OnScreenChanged(Component from, Component to)
		{
			if (from == null) return;
			if (from.GetType() == typeof(TokenPacksScreen) && _selectedBeforeBuyTokens != null)
			{
				OnSelect(_selectedBeforeBuyTokens, true);
			}
		}

		/// <summary>
		/// Set by ShowNotEnoughTokens and read by OnScreenChanged when the token shop closes.
		/// </summary>
		private ItemView _selectedBeforeBuyTokens;
		/// <summary>
		/// Opens the token packs dialog filtered to the selected car, after remembering which view
		/// was selected.
		/// </summary>
		private void ShowNotEnoughTokens()
		{
			_selectedBeforeBuyTokens = _selectedItemView;
			var gui = _gui.Show<TokenPacksScreen>(GuiScreenType.Dialog, false);
			gui.ShowPacksForItemId(_selectedItemView.ItemId);
		}

		/// <summary>
		/// Runs only while an upgrade is in progress for the selected car. It writes the remaining
		/// time into the upgrade button each frame, which overrides the "upgrade_speed_up" label
		/// from UpdateButtons; once the time is negative it shows the completed label.
		/// </summary>
		void Update()
		{
			if (_upgradesModule.CurrentUpgrade == null) return;
			if (_upgradesModule.CurrentUpgrade.Value.Def.ItemId != _selectedItemView.ItemId) return;
			var time = _upgradesModule.RemainUpgradeTime(_sharedTime.Now);
			if (time.TotalSeconds < 0)
			{
				_upgradeButtonText.text = _localizationData.Get("upgrade_completed");
				return;
			}

			// The field builder is cleared by setting Length to 0 and reused, instead of building
			// a new string every frame.
			_stringBuilder.Length = 0;
			_stringBuilder.Append(StringCache.FormatTime(time, _localizationData));
			_upgradeButtonText.SetText(_stringBuilder);
		}

		/// <summary>
		/// CarDef of the selected car, stored by UpdateButtons; AskEquip declares a local named def
		/// that hides this field.
		/// </summary>
		private CarDef def;
		
		/// <summary>
		/// Flags the selected view as in progress only when the started upgrade is for that car;
		/// otherwise it clears the flag.
		/// </summary>
		private void OnCarUpgradeStarted(UpgradeInfo info)
		{
			_selectedItemView.SetUpgradeInProgress(info.Def.ItemId == _selectedItemView.ItemId);
		}

		private void OnCarUpgradeFinished(UpgradeInfo info)
		{
			var itemView = _items.FirstOrDefault(i => i.ItemId == info.Def.ItemId);
			if (itemView != null)
				itemView.SetUpgradeInProgress(false);
			FullRedraw();
		}

		/// <summary>
		/// Equips at once if the slot is empty or the tutorial is not finished. Otherwise it asks
		/// first, showing the old car's name, the new car's name and a 1-based slot number (slotId
		/// 0 shows as "1"). Equip places _selectedItemView, not the item argument.
		/// </summary>
		public void AskEquip(ItemView item)
		{
			bool isSlotEmpty = string.IsNullOrEmpty(_carsModule.SquadSlots[MainMenuCameraController.slotId]);
			if (isSlotEmpty || !_tutorialModule.TutorialCompleted)
			{
				Equip();
				return;
			}

			var prevItemDef = _definitions.CarDefDict[_carsModule.SquadSlots[MainMenuCameraController.slotId]];
			var prevItemName = prevItemDef.Name;
			var newItemName = _definitions.CarDefDict[item.ItemId].Name;

			var description = string.Format(_localizationData.Get("ask_swap_cars_in_slot"), _localizationData.Get(prevItemName), _localizationData.Get(newItemName), (MainMenuCameraController.slotId + 1).ToStringFast());
			var def = new GenericMessageBoxDef
			{
				Icon = "message_box_assert",
				Description = description,
				ButtonALabel = _localizationData.Get("common_no"),
				ButtonAAction = () =>
				{
				},
				ButtonBLabel = _localizationData.Get("Yes"),
				ButtonBAction = Equip
			};
			GenericMessageBoxScreen.Show(def);
		}

		private void Equip()
		{
			// Only slot indices below UnlockedSlots can take a car; for example, with 2 unlocked
			// slots, slot 2 is refused.
			if (MainMenuCameraController.slotId >= _carsModule.UnlockedSlots)
			{
				Debug.LogError("Tried to set car into locked slot: " + MainMenuCameraController.slotId);
				return;
			}
			SharedLogicCommand.CarsModule.AddCarToSquad(MainMenuCameraController.slotId, _selectedItemView.ItemId);
			var mainMenu = _gui.Get<MainMenuScreen>();
			mainMenu.UpdateCars();
			UpdateSelectedCarWeapon(_selectedItemView.ItemId);
			FullRedraw();
		}

		private void OnSelect(ItemView itemView)
		{
			OnSelect(itemView, false);
		}

		/// <summary>
		/// Sets Selected on every view so only itemView is marked. The item id must parse as a
		/// CarType name, or Enum.Parse throws before the camera preset changes.
		/// </summary>
		private void OnSelect(ItemView itemView, bool withTween)
		{
			_items.ForEach(x => x.Selected = x == itemView);
			_selectedItemView = itemView;
			var itemId = itemView.ItemId;

			var carType = (CarType) Enum.Parse(typeof(CarType), itemId);
			GarageCameraController.instance.SetCarSelectionPreset(carType);
			target = itemView.GetComponent<RectTransform>();
			var def = _definitions.CarDefDict[itemId];
			var mainWeaponId = _carsModule.GetMainWeaponIdbyCarId(itemId);
			var mainWeaponDef = _definitions.WeaponDefDict[mainWeaponId];
			GarageCar.SetupCarForMenu(def, mainWeaponDef, "Car");

			UpdateSelectedCarWeapon(itemId);
			FullRedraw();
			if (withTween)
			{
				TweenSlotItemToCenter(itemView);
			}
		}

		/// <summary>
		/// Looks up the view by car id and always tweens it into view; the id must belong to one of
		/// the created views.
		/// </summary>
		public void OnSelect(string itemId, bool highlight = false)
		{
			ItemView itemView = _items.FirstOrDefault(i => i.ItemId == itemId);
			itemView.HighLight(highlight);
			OnSelect(itemView, true);
		}

		/// <summary>
		/// Does nothing when the cars module reports no car to buy.
		/// </summary>
		public void SelectFirstAvailableToBuy()
		{
			var carId = _carsModule.GetNextCarAvailableToBuy();
			if(!string.IsNullOrEmpty(carId))
				OnSelect(carId);
		}
		
		/// <summary>
		/// Stores the chosen slot globally. A filled slot selects its car and makes it the active
		/// car; an empty slot jumps to the next car the player can buy.
		/// </summary>
		private void OnSlotSelectionChanged(int index)
		{
			MainMenuCameraController.slotId = index;
			
			var selectedCar = _carsModule.SquadSlots[index];
			if (!string.IsNullOrEmpty(selectedCar))
			{
				OnSelect(selectedCar);
				SharedLogicCommand.CarsModule.SetActiveCar(selectedCar);
			}
			else
				SelectFirstAvailableToBuy();
			
			FullRedraw();
		}

		/// <summary>
		/// Fills every label and button for the selected car. When no upgrade is owned yet, as for
		/// a locked car, the first upgrade supplies the stats. Levels are shown 1-based: Level 0
		/// shows as "1".
		/// </summary>
		private void UpdateButtons()
		{
			def = _definitions.CarDefDict[_selectedItemView.ItemId];
			_currUpgradeDef = _carsModule.GetUpgrade(_selectedItemView.ItemId) ?? _carsModule.GetFirstUpgrade(_selectedItemView.ItemId);
			_nextUpgrade = _carsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
			var weaponUpgrade = _carsModule.GetWeaponUpgradeByCarId(def.Id);
			var weaponDef = _weaponsModule.GetDefById(_carsModule.GetMainWeaponIdbyCarId(def.Id));
			var defaultWeapon = _weaponsModule.GetDefById(weaponUpgrade.ItemId).IsDefault;
			StringCache.builder.Length = 0;
			StringCache.builder.Append(_localizationData.Get(weaponUpgrade.ItemId));
			// Default weapons show only their name, without a level number.
			if (!defaultWeapon)
				StringCache.builder.Append(" <pos=90%>").Append(weaponUpgrade.Level + 1);
			_weaponName.SetText(StringCache.builder);
			_name.text = _localizationData.Get(def.Name) + " <pos=90%>" + (_currUpgradeDef.Level + 1);
			var tokens = _moneyModule.Tokens(_selectedItemView.ItemId);
			var skillDef = _definitions.SkillDefDict[_currUpgradeDef.SkillId];
			
			StringCache.builder.Length = 0;
			var skillBoost = skillDef.Boost;
			// Multiplier boosts are shown as percentages, so 0.25 shows as 25. "G3" keeps three
			// significant digits.
			if (skillDef.BoostType == BoostType.Multiplier)
				skillBoost *= 100;
			StringCache.builder.ConcatFormat(_localizationData.Get($"skill_desc_{skillDef.SkillType}"),
				skillBoost.ToString("G3"), skillDef.Time.ToString("G3"));
			_description.SetText(StringCache.builder);
			StringCache.builder.Length = 0;
			StringCache.builder.Append("<mark=#FFFFFF19><sprite name=tmpicons_1> " + _localizationData.Get("Durability")+ " <pos=85%>" + _currUpgradeDef.HitPoints + "</mark>");
			StringCache.builder.Append("\n");
			StringCache.builder.Append("<sprite name=tmpicons_2> " + _localizationData.Get("Speed") + " <pos=85%>" + _currUpgradeDef.Speed);
			StringCache.builder.Append("\n");
			StringCache.builder.Append("<mark=#FFFFFF19><sprite name=tmpicons_22> " + _localizationData.Get("RamDamage") + " <pos=85%>" + _currUpgradeDef.UI_Weight + "</mark>");
			StringCache.builder.Append("\n");
			StringCache.builder.Append("<sprite name=tmpicons_23> " + _localizationData.Get("Mobility") + " <pos=85%>" + _currUpgradeDef.UI_MobilityRating);
			_abilities.SetText(StringCache.builder);

			
			// For an unlocked car this result only drives the upgrade marker; the locked branch
			// below computes it again as the unlock check.
			var canUpgrade = tokens >= _nextUpgrade.TokenPrice;
			
			
			_abilityIcon.sprite = _spriteDatabase.GetSprite(skillDef.IconName);

			if (_carsModule.IsCarUnlocked(_selectedItemView.ItemId))
			{
				_upgradeButtonText.text = _localizationData.Get("toUpgrade");
				_upgradeButton.interactable = true;
			}
			else
			{
				
				var nextUpgradePrice = _carsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId).TokenPrice;
				var price = _moneyModule.Tokens(_selectedItemView.ItemId);
				canUpgrade = price >= nextUpgradePrice;
				
				_upgradeButtonText.text = _localizationData.Get(canUpgrade ? "unlock" : "NotEnoughCards");
				_upgradeButton.interactable = canUpgrade;
			}
			
			// The upgrade button is hidden once the last upgrade is installed.
			_upgradeButton.SetActive(!_carsModule.IsLastUpgradeInstalled(_selectedItemView.ItemId));
			_rarity.ColorElements(def.Rarity, _rarityImages);
			_rarity.ColorElements(def.Rarity, _rarityTexts);
			_rarity.ColorElements(weaponDef.Rarity, _weaponUnderline);
			_rarity.ColorElements(weaponDef.Rarity, _weaponName);
			// When the running upgrade belongs to this car, the label offers a speed-up; Update
			// then replaces it with the countdown each frame.
			if(_upgradesModule.CurrentUpgrade != null)
				if (_upgradesModule.CurrentUpgrade.Value.Def.ItemId == def.Id)
				{
					_upgradeButtonText.text = _localizationData.Get("upgrade_speed_up");
				}
			_upgradeMarker.ShowMarker(_carsModule.IsReadyToUnlock(_selectedItemView.ItemId), canUpgrade);

		
			
			StringCache.builder.Length = 0;
			StringCache.builder.Append("<mark=#FFFFFF19><sprite name=tmpicons_18> " + _localizationData.Get("damage") + " <pos=85%>" + Mathf.RoundToInt(weaponUpgrade.UIDamage) + "</mark>");
			StringCache.builder.Append("\n");
			StringCache.builder.Append(
				"<sprite name=tmpicons_19> " + _localizationData.Get("Distance") + " <pos=83%>" + weaponUpgrade.MaxDistance +
				_localizationData.Get("meters_short"));
			StringCache.builder.Append("\n");
			
			// Firearms show fire rate in seconds; beams show only a "beam" label, because they
			// have no fire rate.
			if (_firearms.Contains(weaponUpgrade.ItemId))
			{
				StringCache.builder.Append("<mark=#FFFFFF19><sprite name=tmpicons_17> " + _localizationData.Get("firerate")
				                           + " <pos=85%>"
				                           + weaponUpgrade.UI_FireRate.ToString("G3") + string.Empty
				                           + _localizationData.Get("seconds_short") + "</mark>");
				StringCache.builder.Append("\n");
			}
			else if (_beams.Contains(weaponUpgrade.ItemId))
			{
				StringCache.builder.Append("<sprite name=tmpicons_17> " + _localizationData.Get("beam"));
				StringCache.builder.Append("\n");
			}
			else
			{
				Debug.LogError("Can't set firerate for " + weaponUpgrade.ItemId);
			}

			// Only these ids have a special stat, shown from UI_Special with its own label and
			// icon; other weapons show no extra line.
			if (weaponUpgrade.ItemId == "SoloGun" || weaponUpgrade.ItemId == "RailGun")
			{
				StringCache.builder.Append("<sprite name=tmpicons_16> " + _localizationData.Get("Impulse")+ " <pos=85%>"
				                           + weaponUpgrade.UI_Special.ToString("G3"));
				StringCache.builder.Append("\n");
			}
			else if (weaponUpgrade.ItemId == "Seeker")
			{
				StringCache.builder.Append("<sprite name=tmpicons_20> " + _localizationData.Get("blast_radius") + " <pos=85%>"
				                           + weaponUpgrade.UI_Special.ToString("G3") + string.Empty
				                           + _localizationData.Get("meters_short"));
				StringCache.builder.Append("\n");
			}
			else if (weaponUpgrade.ItemId == "FlameRed")
			{
				StringCache.builder.Append("<sprite name=tmpicons_21> "
										   + _localizationData.Get("burn_damage") + " <pos=85%>"
				                           + weaponUpgrade.UI_Special.ToString("G3"));
				StringCache.builder.Append("\n");
			}
			
			_weaponAbilities.SetText(StringCache.builder);
			// The weapon button shows a notification when any weapon can be upgraded or unlocked,
			// not only this car's weapon.
			_weaponBtn.ShowNotification(_weaponsModule.HasWeaponReadyForUpgrade() ||
			                            _weaponsModule.HasWeaponReadyForUnlock());
		}

		/// <summary>
		/// Hides the lobby and opens the weapon screen on this car's main weapon.
		/// </summary>
		public void GoToGarageAndSelectGun()
		{
			_gui.Hide<LobbyScreen>(false);
			var specifiedScreen = _gui.Show<WeaponSelectScreen>();
			var weaponId = _carsModule.GetMainWeaponIdbyCarId(_selectedItemView.ItemId);
			specifiedScreen.SetCarAndSelectGun(weaponId, _selectedItemView.ItemId);
		}

		/// <summary>
		/// The weapon details block is shown only for unlocked cars.
		/// </summary>
		private void UpdateSelectedCarWeapon(string carId)
		{
			_weaponBlock.SetActive(_carsModule.IsCarUnlocked(carId));
		}

		/// <summary>
		/// Acts on _selectedItemView rather than the tapped item. The unlock price is the token
		/// price of the next upgrade; on success a per-car PlayerPrefs flag is set.
		/// </summary>
		private void UnlockCar(ItemView item)
		{
			var nextUpgrade = _carsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
			var tokens = _moneyModule.Tokens(_selectedItemView.ItemId);
			if (tokens >= nextUpgrade.TokenPrice)
			{
				SharedLogicCommand.CarsModule.UnlockCar(_selectedItemView.ItemId);
				var key = $"ITEM_UNLOCK_SHOWN_{_selectedItemView.ItemId}";
				PlayerPrefsExtended.SetBool(key, true);
			}
			else
			{
				ShowNotEnoughTokens();
			}
		}

		/// <summary>
		/// If an offer exists for the unlocked car, it queues a StarterPackExpired notification for
		/// that car. It then selects the car and refreshes the buttons.
		/// </summary>
		private void OnCarUnlocked(string carId)
		{
			if (_offersModule.HasOfferForItem(carId))
			{
				S.NotificationContainer notificationContainer = new S.NotificationContainer();
				notificationContainer.ContentId = carId;
				notificationContainer.Type = NotificationType.StarterPackExpired;
				_notificationsManager.AddNotification(notificationContainer);
			}
			OnSelect(carId);
			UpdateButtons();
		}

		/// <summary>
		/// A locked car is unlocked here the same way as UnlockCar. With an upgrade running, the
		/// upgrade screen opens only if the running item is the car whose stats are shown.
		/// Otherwise the player sees the conflict dialog if they have enough tokens, or the token
		/// shop if not. With no upgrade running, the upgrade screen opens at once.
		/// </summary>
		public void Upgrade()
		{
			var nextUpgrade = _carsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
			if (!_carsModule.IsCarUnlocked(_selectedItemView.ItemId))
			{
				//Unlock
				var tokens = _moneyModule.Tokens(_selectedItemView.ItemId);
				if (tokens >= nextUpgrade.TokenPrice)
				{
					SharedLogicCommand.CarsModule.UnlockCar(_selectedItemView.ItemId);
					var key = $"ITEM_UNLOCK_SHOWN_{_selectedItemView.ItemId}";
					PlayerPrefsExtended.SetBool(key, true);
				}
				else
				{
					ShowNotEnoughTokens();
				}

				return;
			}

			if (_upgradesModule.CurrentUpgrade != null)
			{
				// The running upgrade may belong to an item that is not a car, such as a weapon,
				// which is treated as a conflict.
				if (!_definitions.CarDefDict.ContainsKey(_upgradesModule.CurrentUpgrade.Value.Def.ItemId))
				{
					var tokens = _moneyModule.Tokens(_selectedItemView.ItemId);
					if (tokens >= nextUpgrade.TokenPrice)
					{
						_dialogUtils.ShowUpgradeConflict();
					}
					else
					{
						ShowNotEnoughTokens();
					}
					return;
				}

				if (_definitions.CarDefDict[_upgradesModule.CurrentUpgrade.Value.Def.ItemId].Id == _currUpgradeDef.ItemId)
				{
					var gui = _gui.Show<UpgradeScreen>(GuiScreenType.Dialog, false);
					gui.ShowUpgrade(new UpgradeInfo(nextUpgrade), _definitions.CarUpgradeDefs);
				}
				else
				{
					var tokens = _moneyModule.Tokens(_selectedItemView.ItemId);
					if (tokens >= nextUpgrade.TokenPrice)
					{
						_dialogUtils.ShowUpgradeConflict();
					}
					else
					{
						ShowNotEnoughTokens();
					}
				}
			}
			else
			{
				var gui = _gui.Show<UpgradeScreen>(GuiScreenType.Dialog, false);
				gui.ShowUpgrade(new UpgradeInfo(nextUpgrade), _definitions.CarUpgradeDefs);
			}
		}

		/// <summary>
		/// _nextUpgrade is stored by UpdateButtons, so it is the next upgrade of the car shown at
		/// the last redraw.
		/// </summary>
		public void StartUpgrade()
		{
			// Buys the next upgrade, the one the upgrade screen shows.
			SharedLogicCommand.UpgradesModule.BuyUpgrade(_nextUpgrade.Id);
		}

		/// <summary>
		/// Resolves the camera switcher again from the container on each event; only WillAppear
		/// starts the camera switch.
		/// </summary>
		public void OnScreenEvent(ScreenEvent evt)
		{
			_switchCamerasWithAnim = ContainerHolder.Container.Resolve<SwitchCamerasWithAnim>();
			switch (evt)
			{
				case ScreenEvent.DidDisappear:
					break;
				case ScreenEvent.WillAppear:
					_switchCamerasWithAnim.Show();
					break;
			}
		}
	}
}
