/*
 * Runs the weapon-selection screen. Awake builds one ItemView per weapon definition. Selecting an
 * item, usually through SetCarAndSelectGun or OnSelect, mounts that weapon on the garage car.
 * FullRedraw then refreshes every item and rebuilds the stats, buttons, token progress and upgrade
 * state through UpdateButtons. Module events subscribed in OnEnable and removed in OnDisable
 * trigger redraws when tokens, weapons, upgrades or offers change. Update and most handlers read
 * _selectedItemView, so an item must be selected before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DesertWars
{
	public class WeaponSelectScreen : MonoBehaviour
	{
		[Dependency]
		private CarsModule _carsModule;
		[Dependency]
		private WeaponsModule _weaponsModule;
		[Dependency]
		private MoneyModule _moneyModule;
		[Dependency]
		private Gui _gui;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private Rarity _rarity;
		[Dependency]
		private TutorialModule _tutorialModule;
		[Dependency]
		private UpgradesModule _upgradesModule;
		[Dependency]
		private Definitions _definitions;
		[Dependency]
		private DialogUtils _dialogUtils;
		[Dependency]
		private SpritesDatabase _spritesDatabase;
		[Dependency]
		private DesertWarsNotificationsManager _notificationsManager;
		[Dependency]
		private DesertWarsOffersModule _offersModule;

		[SerializeField]
		TextMeshProUGUI _damage;

		[SerializeField]
		TextMeshProUGUI _range;

		[SerializeField]
		TextMeshProUGUI _fireRate;

		[SerializeField]
		TextMeshProUGUI _special;

		[SerializeField]
		Image _specialIcon;

		[SerializeField]
		CanvasGroup _specialGO;

		[SerializeField]
		Tooltip[] _tooltips;

		/// <summary>
		/// The installed upgrade of the selected weapon, or its first upgrade if none is installed.
		/// UpdateButtons sets it, and Upgrade compares against its ItemId.
		/// </summary>
		WeaponUpgradeDef _upgradeDef;

		/// <summary>
		/// The next upgrade, or the last one once all are installed. Its TokenPrice drives the cost
		/// text and progress bar, and StartUpgrade buys it.
		/// </summary>
		WeaponUpgradeDef _nextUpgradeDef;

		[Header ("Things to color with rarity")]
		[SerializeField]
		Image[] _rarityImages;

		[SerializeField]
		TextMeshProUGUI[] _rarityTexts;

		[Header ("LockByTokens")]
		[SerializeField]
		TextMeshProUGUI _upgradeCost;

		[SerializeField]
		GameObject _upgradeSlider;

		[SerializeField]
		Image _upgradeSliderFill;

		[SerializeField]
		GameObject _upgradeReanyAnim;

		[SerializeField]
		TextMeshProUGUI _upgradeButtonText;

		[SerializeField]
		TextMeshProUGUI _upgradeTime;

		[Header ("Item")]
		[SerializeField]
		ItemView _itemViewPrefab;

		[SerializeField]
		Transform _container;

		[SerializeField]
		RectTransform _scrollRectTransform;

		[SerializeField]
		GameObject _infoContainer;

		[SerializeField]
		GridLayoutGroup _grid;

		/// <summary>
		/// Used as the scroll area's width (sizeDelta.x) for aspect ratios between 1.85 and 2.
		/// </summary>
		[SerializeField]
		float wideScreenScrollXPos = 0;

		[Header ("Text Fields")]
		[SerializeField]
		TextMeshProUGUI _description;

		[SerializeField]
		TextMeshProUGUI _name;

		[SerializeField]
		TextMeshProUGUI _abilities;

		[Header ("Colors")]
		[SerializeField]
		Color _locked;

		[SerializeField]
		Color _unlocked;

		[Header ("Actions")]
		[SerializeField]
		Button _upgradeButton;

		[SerializeField]
		Button _equipButton;

		[SerializeField]
		Button _unequipButton;

		[SerializeField]
		Image _notAvailable;

		[SerializeField]
		UpgradeMarker _upgradeMarker;

		[Header("Offer Banner")]
		[SerializeField]
		PackageOfferBanner _offerBanner;

		/// <summary>
		/// Holds one view per entry of _definitions.WeaponDefs, in the same order. FullRedraw pairs
		/// them by index.
		/// </summary>
		List<ItemView> _items = new List<ItemView>();
		Resolution res;
		ItemView _selectedItemView;

		/// <summary>
		/// The last selected item. SetupGrid scrolls the grid so that this item is centred.
		/// </summary>
		public RectTransform target;

		public string SelectedCarId
		{
			// Resolves the car lazily from the current squad slot. It clamps the static slot index
			// into the unlocked range and writes the clamped value back. For example, slot 5 with
			// 3 unlocked slots becomes 2.
			get {
				if (_selectedCarId == null)
				{
					MainMenuCameraController.slotId = Mathf.Clamp(MainMenuCameraController.slotId, 0, _carsModule.UnlockedSlots - 1);
					_selectedCarId = _carsModule.SquadSlots[MainMenuCameraController.slotId];
				}
				return _selectedCarId;
			}
			private set{
				_selectedCarId = value;
			}
		}		
		private string _selectedCarId = null;
		/// <summary>
		/// Scale and grid spacing used for aspect ratios of 2 or wider. The spacing is stored as a
		/// Vector3 with z = 0 and is assigned to the Vector2 grid spacing.
		/// </summary>
		Vector3 _res22Scale = new Vector3(0.8f, 0.8f, 1f);
		Vector3 _gridSpacing22 = new Vector2(-40, 15);
		/// <summary>
		/// Weapons in this list get a fire-rate line in the stats and weapons in _beams get a beam
		/// line. UpdateButtons logs an error for any other weapon.
		/// </summary>
		List<string> _firearms = new List<string>{
				"MowerGun",
				"Vulcan",
				"Sniper",
				"ShotGun",
				"SoloGun",
				"Seeker",
				"PlasmaGun",
				"RailGun"
			};
		List<string> _beams = new List<string>{
				"LaserImpulse",
				"LightningGun",
				"PlasmaBeam",
				"PlasmaBeamHeavy",
				"FlameRed"
			};
		string _parameterFormat = "<size=18>{0}</size>\n<size=24><b>{1}</b></size>{2}";
		/// <summary>
		/// Reused every frame by Update for the countdown and cleared by setting Length to 0.
		/// </summary>
		StringBuilder _stringBuilder = new StringBuilder(64);

		void Awake()
		{
			// Fills the [Dependency] fields. This must come first, because the rest of Awake reads
			// _definitions.
			ContainerHolder.Container.BuildUp(this);

			res = Screen.currentResolution;
			List<WeaponDef> items = _definitions.WeaponDefs;
			for (int i = 0; i < items.Count; i++)
			{
				ItemView itemView = Instantiate(_itemViewPrefab, _container, false);
				itemView.Setup(items[i]);
				itemView.AddTutorialStepsToButtons();
				itemView.OnSelect += OnSelect;
				_items.Add(itemView);
			}
			UpdateOffers();
		}

		void SetupGrid()
		{
			// A 4:3 screen (1.33) is below 1.45 and gets two rows. A 16:9 screen (1.78) gets one
			// scrolling row.
			float ratio = (float)Screen.width / Screen.height;

			bool is43orNarrower = ratio < 1.45f;
			_grid.constraintCount = is43orNarrower ? 2 : 1;

			_grid.CalculateLayoutInputVertical();

			RectTransform panel = _grid.GetComponent<RectTransform>();
			ScrollRect scrollRect = _scrollRectTransform.GetComponent<ScrollRect>();
			// Scrolling stays off during the MachineGun tutorial step. Otherwise it is on only in
			// the one-row layout.
			scrollRect.enabled = Tutorial.CurrentStep == TutorialStep.MachineGun ? false : !is43orNarrower;

			if (is43orNarrower)
			{
				panel.anchorMin = new Vector2(0.5f, 0.5f);
				panel.anchorMax = new Vector2(0.5f, 0.5f);
				panel.pivot = new Vector2(0.5f, 0.5f);
				panel.SetParent(_scrollRectTransform);
				panel.anchoredPosition = Vector2.zero;

				Vector2 sizeDelta = _scrollRectTransform.sizeDelta;
				// Sizes the area to fit exactly two rows: top padding, two cell heights and one
				// spacing.
				sizeDelta.y = _grid.padding.top + _grid.cellSize.y * 2 + _grid.spacing.y;
				_scrollRectTransform.sizeDelta = sizeDelta;
			}
			else
			{
				panel.anchorMin = new Vector2(0, 1);
				panel.anchorMax = new Vector2(0, 1);
				panel.pivot = new Vector2(0, 1);
				panel.SetParent(scrollRect.viewport);

				Vector2 rectTransformSizeDelta = _scrollRectTransform.sizeDelta;
				// Widths by ratio: between 1.85 and 2 uses the inspector value, 2 or more also
				// shrinks items and info to 0.8 and tightens spacing, and anything else uses 2.
				if (ratio > 1.85 && ratio < 2f)
				{
					rectTransformSizeDelta.x = wideScreenScrollXPos;
				}
				else if (ratio >= 2f)
				{
					rectTransformSizeDelta.x = 2;
					for (int i = 0; i < _items.Count; i++)
					{
						_items[i].transform.localScale = _res22Scale;
					}
					_infoContainer.transform.localScale = _res22Scale;
					_grid.spacing = _gridSpacing22;
				}
				else
				{
					rectTransformSizeDelta.x = 2;
				}

				rectTransformSizeDelta.y = _grid.padding.top + _grid.cellSize.y;
				_scrollRectTransform.sizeDelta = rectTransformSizeDelta;

				if (target == null)
				{
					panel.anchoredPosition = Vector2.zero;
				}
				else
				{
					// Centres the target item. With cells 200 wide, spacing 20, index 3 and a view
					// 600 wide: 3*200 + 3*20 - 300 = 360, so the panel moves to x = -360. IndexOf
					// returns -1 if the target is not one of _items.
					int index = _items.IndexOf(target.GetComponent<ItemView>());

					float holderWidth = _scrollRectTransform.rect.width / 2;

					float itemWidth = _grid.cellSize.x * index + _grid.spacing.x * index;

					float targetXPos = itemWidth - holderWidth;
					panel.anchoredPosition = new Vector2(-targetXPos, 0);
				}
			}

			scrollRect.content.anchoredPosition = Vector2.zero;
		}

		void OnWeaponsUpgradeStarted(UpgradeInfo info)
		{
			// Flags the selected view as upgrading only when the started upgrade belongs to it,
			// and clears the flag otherwise.
			_selectedItemView.SetUpgradeInProgress(info.Def.ItemId == _selectedItemView.ItemId);
		}

	#region Unity lifecycle
		void Start()
		{
			_localizationData.OnChangeLocale += UpdateOffers;

			// Tutorial markers are added to the buttons only before the ReportIntoBase step.
			// Finishing the equip step opens the car screen and selects "Golf".
			if (Tutorial.CurrentStep < TutorialStep.ReportIntoBase)
			{
				Tutorial upgradeTutorial = _upgradeButton.gameObject.AddComponent<Tutorial>();
				upgradeTutorial.Setup(TutorialStep.UpgradeWeapon, Tutorial.ArrowSide.Right);
				Tutorial equipTutorial = _equipButton.gameObject.AddComponent<Tutorial>();
				equipTutorial.Setup(TutorialStep.EquipMG, Tutorial.ArrowSide.Right);

				equipTutorial.OnCompleteAction = () => _gui.Show<CarSelectScreen>().OnSelect("Golf");
			}
		}

		void OnDestroy()
		{
			_localizationData.OnChangeLocale -= UpdateOffers;
		}

		void UnlockWeapon()
		{
			WeaponUpgradeDef def = _weaponsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);
			// Compares tokens against the price of the next-or-last upgrade, which is what an
			// unlock costs here.
			if (_moneyModule.Tokens(_selectedItemView.ItemId) >= def.TokenPrice)
			{
				SharedLogicCommand.WeaponsModule.UnlockWeapon(_selectedItemView.ItemId);
				// Records a per-item PlayerPrefs flag keyed by the weapon id.
				PlayerPrefsExtended.SetBool($"ITEM_UNLOCK_SHOWN_{_selectedItemView.ItemId}", true);
			}
			else
			{
				ShowNotEnoughTokens();
			}
		}

		void OnWeaponUnlocked(string weaponId)
		{
			// Posts an offer notification for a newly unlocked weapon only if an offer exists for
			// it. It always redraws afterwards.
			if(_offersModule.HasOfferForItem(weaponId))
			{
				_notificationsManager.AddNotification(new S.NotificationContainer
				{
					ContentId = weaponId, 
					Type = NotificationType.HasOfferForWeapon
				});
			}
			FullRedraw();
		}

		public void Upgrade()
		{
			WeaponUpgradeDef weaponUpgradeDef = _weaponsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);

			// A locked weapon turns the button into an unlock. Otherwise, the next steps look at
			// whether an upgrade is already running.
			if (!_weaponsModule.IsWeaponUnlocked(_selectedItemView.ItemId))
			{
				UnlockWeapon();
				return;
			}
			
			UpgradeInfo? info = _upgradesModule.CurrentUpgrade;
			if (!info.HasValue)
			{
				// No upgrade is running, so the upgrade dialog opens for the next upgrade.
				UpgradeScreen upgradeScreen = _gui.Show<UpgradeScreen>(GuiScreenType.Dialog, false);
				upgradeScreen.ShowUpgrade(new UpgradeInfo(weaponUpgradeDef), _definitions.WeaponUpgradeDefs);
			}
			else
			{
				if (_definitions.WeaponDefDict.ContainsKey(_upgradesModule.CurrentUpgrade.Value.Def.ItemId))
				{
					// The running upgrade belongs to the weapon shown, so the dialog reopens, for
					// example to speed it up.
					if (_definitions.WeaponDefDict[_upgradesModule.CurrentUpgrade.Value.Def.ItemId].Id == _upgradeDef.ItemId)
					{
						UpgradeScreen upgradeScreen = _gui.Show<UpgradeScreen>(GuiScreenType.Dialog, false);
						upgradeScreen.ShowUpgrade<WeaponUpgradeDef>(new UpgradeInfo(weaponUpgradeDef), _definitions.WeaponUpgradeDefs);
					}
					else
					{
						// Another item is upgrading. With enough tokens the conflict dialog
						// appears; otherwise a hint about getting tokens appears.
						if (_moneyModule.Tokens(_selectedItemView.ItemId) >= weaponUpgradeDef.TokenPrice)
						{
							_dialogUtils.ShowUpgradeConflict();
						}
						else
						{
							_dialogUtils.WhereToGetWeaponTokensHint();
						}
					}
				}
				else
				{
					// The running upgrade is not for a weapon. The same token check decides
					// between the conflict dialog and the hint.
					if (_moneyModule.Tokens(_selectedItemView.ItemId) >= weaponUpgradeDef.TokenPrice)
					{
						_dialogUtils.ShowUpgradeConflict();
					}
					else
					{
						_dialogUtils.WhereToGetWeaponTokensHint();
					}
				}
			}
		}

		public void StartUpgrade()
		{
			// Buys _nextUpgradeDef, so UpdateButtons must have run for the current selection.
			SharedLogicCommand.UpgradesModule.BuyUpgrade(_nextUpgradeDef.Id);
		}
		void OnWeaponsUpgradeFinished(UpgradeInfo info)
		{
			ItemView itemView = _items.FirstOrDefault(i => i.ItemId == info.Def.ItemId);
			// The finished upgrade may not match any weapon view, in which case only the redraw
			// runs.
			if (itemView != null)
			{
				itemView.SetUpgradeInProgress(false);
			}

			FullRedraw();
		}

		void FullRedraw()
		{
			List<WeaponDef> items = _definitions.WeaponDefs;
			for (int i = 0; i < _items.Count; i++)
			{
				_items[i].Setup(items[i]);
				// Passes whether the weapon is equipped per the cars module and whether it is the
				// selected car's main weapon.
				_items[i].SetEquipped(_carsModule.IsWeaponEquipped(items[i].Id), items[i].Id == _carsModule.GetMainWeaponIdbyCarId(SelectedCarId));
			}
			UpdateButtons();
			UpdateOffers();
		}

		void OnEnable()
		{
			_moneyModule.OnTokenChanged.Subscribe(FullRedraw);
			_weaponsModule.OnWeaponsChanged.Subscribe(FullRedraw);
			_weaponsModule.OnUnlockCompleted.Subscribe(OnWeaponUnlocked);
			_upgradesModule.OnUpgradeFinished.Subscribe(OnWeaponsUpgradeFinished);
			_upgradesModule.OnUpgradeStarted.Subscribe(OnWeaponsUpgradeStarted);
			_offersModule.OfferListChanged.Subscribe(UpdateOffers);

			// Allows a larger maximum description font for Asian locales: 32 instead of 24.
			_description.fontSizeMax = _localizationData.IsAsian ? 32 : 24;

			if (CarSelectScreen.GarageCar == null)
			{
				return;
			}
		}

		void OnDisable()
		{
			_moneyModule.OnTokenChanged.Unsubscribe(FullRedraw);
			_weaponsModule.OnWeaponsChanged.Unsubscribe(FullRedraw);
			_weaponsModule.OnUnlockCompleted.Unsubscribe(OnWeaponUnlocked);
			_upgradesModule.OnUpgradeFinished.Unsubscribe(OnWeaponsUpgradeFinished);
			_upgradesModule.OnUpgradeStarted.Unsubscribe(OnWeaponsUpgradeStarted);
			_offersModule.OfferListChanged.Unsubscribe(UpdateOffers);
		}
	#endregion

		void UpdateOffers()
		{
			OfferState offer;
			// The banner is visible only while a WeaponsMega offer exists. Locale changes and
			// offer-list changes refresh it.
			if (_offersModule.TryGetOfferOfType(OfferType.WeaponsMega, out offer))
			{
				_offerBanner.gameObject.SetActive(true);
				_offerBanner.SetOffer(offer);
			}
			else
			{
				_offerBanner.gameObject.SetActive(false);
			}
		}

		void OnSelect(ItemView itemView)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				// Exactly one view ends up selected.
				_items[i].Selected = (_items[i] == itemView);
			}
			_selectedItemView = itemView;
			WeaponDef weaponDef = _definitions.WeaponDefDict[itemView.ItemId];
			// Mounts the chosen weapon on the shared garage car, using the car resolved through
			// SelectedCarId.
			CarSelectScreen.GarageCar.SetupCarForMenu(_definitions.CarDefDict[SelectedCarId], weaponDef, "Car");

			FullRedraw();
			GarageCameraController.instance.SetWeaponSelectionCam(CarSelectScreen.GarageCar._weaponRight);
			target = itemView.GetComponent<RectTransform>();
		}

		public void OnSelect(string itemId, bool highlight = false)
		{
			var itemView = _items.FirstOrDefault(i => i.ItemId == itemId);
			// itemId must match an existing item, because the lookup result is used without a null
			// check.
			itemView.HighLight(highlight);
			OnSelect(itemView);
		}

		public void SetCarAndSelectGun(string itemId, string carId)
		{
			SelectedCarId = carId;

			// During the tutorial, up to the MachineGun step and before the machine gun is
			// equipped, "Vulcan" is forced regardless of itemId.
			if (Tutorial.CurrentStep <= TutorialStep.MachineGun && !_tutorialModule.MachineGunEquipped)
			{
				OnSelect("Vulcan", false);
			}
			else
			{
				OnSelect(itemId);
			}
		}

		void UpdateButtons()
		{
			WeaponDef weaponDef = _definitions.WeaponDefDict[_selectedItemView.ItemId];
			// Falls back to the first upgrade so that a weapon with nothing installed still shows
			// stats.
			_upgradeDef = _weaponsModule.GetUpgrade(_selectedItemView.ItemId) ?? _weaponsModule.GetFirstUpgrade(_selectedItemView.ItemId);
			_nextUpgradeDef = _weaponsModule.GetNextOrLastUpgrade(_selectedItemView.ItemId);

			_description.text = _localizationData.Get(weaponDef.Description);

			StringCache.builder.Length = 0;
			StringCache.builder.Append(_localizationData.Get(weaponDef.Name));
			if (!weaponDef.IsDefault)
			{
				// Non-default weapons show their level counted from one. For example, level 0
				// displays as "Name 1".
				StringCache.builder.Append(" ").Append(_upgradeDef.Level + 1);
			}
			_name.SetText(StringCache.builder);


			// Every action is hidden first, and then only the relevant ones are re-enabled.
			// Unequip and not-available stay hidden here.
			_equipButton.SetActive(false);
			_unequipButton.SetActive(false);
			_upgradeButton.SetActive(false);
			_notAvailable.SetActive(false);
			if (_weaponsModule.IsWeaponUnlocked(_selectedItemView.ItemId))
			{
				bool equiped = _carsModule.GetMainWeaponIdbyCarId(SelectedCarId) == _selectedItemView.ItemId;
				_equipButton.SetActive(!equiped);
			}

			// Shown for non-default weapons until the last upgrade is installed. For locked
			// weapons it also serves as the unlock button.
			_upgradeButton.SetActive(!weaponDef.IsDefault && (!_weaponsModule.IsLastUpgradeInstalled(_selectedItemView.ItemId)));

			int currentTokens = _moneyModule.Tokens(_selectedItemView.ItemId);

			_upgradeCost.text = $"{currentTokens}/{_nextUpgradeDef.TokenPrice}";
			
			// For example, 30 tokens against a price of 50 gives 0.6. Sixty tokens clamp to 1 and
			// show the ready animation.
			float progress = Mathf.Clamp01((float)currentTokens / _nextUpgradeDef.TokenPrice);
			_upgradeSliderFill.fillAmount = progress;
			_upgradeReanyAnim.SetActive(progress >= 1f);

			StringCache.builder.Length = 0;
			// Rows alternate between a highlighted mark and plain lines. Damage is rounded to an
			// integer.
			StringCache.builder.Append($"<mark=#FFFFFF19><sprite name=tmpicons_18> {_localizationData.Get("damage")} <pos=85%>{Mathf.RoundToInt(_upgradeDef.UIDamage)}</mark>");
			StringCache.builder.Append("\n");
			StringCache.builder.Append($"<sprite name=tmpicons_19> {_localizationData.Get("Distance")} <pos=85%>{_upgradeDef.MaxDistance}{string.Empty}{_localizationData.Get("meters_short")}");
			StringCache.builder.Append("\n");

			if(_firearms.Contains(_upgradeDef.ItemId))
			{
				StringCache.builder.Append("<mark=#FFFFFF19><sprite name=tmpicons_17> " + _localizationData.Get("firerate") + " <pos=85%>" + _upgradeDef.UI_FireRate.ToString("G3") + string.Empty + _localizationData.Get("seconds_short") + "</mark>");
				StringCache.builder.Append("\n");
			}
			else if(_beams.Contains((_upgradeDef.ItemId)))
			{
				StringCache.builder.Append("<sprite name=tmpicons_17> " + _localizationData.Get("beam"));
				StringCache.builder.Append("\n");
			}
			else
			{
				Debug.LogError("Can't set firerate for " + _upgradeDef.ItemId);
			}

			// Weapon-specific extra lines: impulse for SoloGun and RailGun, blast radius for
			// Seeker and burn damage for FlameRed.
			if (_upgradeDef.ItemId == "SoloGun" || _upgradeDef.ItemId == "RailGun")
			{
				StringCache.builder.Append("<sprite name=tmpicons_16> " + _localizationData.Get("Impulse") + " <pos=85%>" + _upgradeDef.UI_Special.ToString("G3"));
				StringCache.builder.Append("\n");
			}

			if (_upgradeDef.ItemId == "Seeker")
			{
				StringCache.builder.Append("<sprite name=tmpicons_20> " + _localizationData.Get("blast_radius") + " <pos=85%>" + _upgradeDef.UI_Special.ToString("G3") + string.Empty + _localizationData.Get("meters_short"));
				StringCache.builder.Append("\n");
			}

			if (_upgradeDef.ItemId == "FlameRed")
			{
				StringCache.builder.Append("<sprite name=tmpicons_21> " + _localizationData.Get("burn_damage") + " <pos=85%>" + _upgradeDef.UI_Special.ToString("G3"));
				StringCache.builder.Append("\n");
			}

			_abilities.SetText(StringCache.builder);

			StringCache.builder.Length = 0;
			// Sets the "unlock" or "toUpgrade" label. A running upgrade of this weapon replaces it
			// with "upgrade_speed_up" below.
			StringCache.builder.Append(!_weaponsModule.IsWeaponUnlocked(_selectedItemView.ItemId) ? _localizationData.Get("unlock") : _localizationData.Get("toUpgrade"));
			_upgradeButtonText.SetText(StringCache.builder);

			_rarity.ColorElements(weaponDef.Rarity, _rarityImages);
			_rarity.ColorElements(weaponDef.Rarity, _rarityTexts);

			UpgradeInfo? current = _upgradesModule.CurrentUpgrade;

			// The token slider and the timer are mutually exclusive. The timer shows only while
			// this weapon is upgrading.
			_upgradeSlider.gameObject.SetActiveFast(!current.HasValue || current.Value.Def.ItemId != weaponDef.Id);
			_upgradeTime.gameObject.SetActiveFast(current.HasValue && current.Value.Def.ItemId == weaponDef.Id);

			if (current.HasValue)
			{
				if (current.Value.Def.ItemId == weaponDef.Id)
				{
					_upgradeButtonText.text = _localizationData.Get("upgrade_speed_up");
				}
			}
			_upgradeMarker.ShowMarker(_weaponsModule.IsReadyToUnlock(_selectedItemView.ItemId), currentTokens >= _nextUpgradeDef.TokenPrice);
		}

		public void AskEquip()
		{
			string currentGun = _carsModule.GetMainWeaponIdbyCarId(SelectedCarId);
			WeaponDef oldWeaponDef = _definitions.WeaponDefDict[currentGun];
			// A default weapon on the car is replaced without asking. Otherwise a confirmation
			// appears where "No" does nothing and "Yes" calls Equip.
			if (oldWeaponDef.IsDefault)
			{
				Equip();
			}
			else
			{
				WeaponDef weaponDef = _definitions.WeaponDefDict[_selectedItemView.ItemId];
				CarDef carDef = _definitions.CarDefDict[SelectedCarId];
				string ss = string.Format(_localizationData.Get("ask_swap_weapons_on_car"), _localizationData.Get(oldWeaponDef.Name), _localizationData.Get(weaponDef.Name), _localizationData.Get(carDef.Name));
				var data = new GenericMessageBoxDef
				{
					Icon = "message_box_assert",
					Description = ss,
					ButtonALabel = _localizationData.Get("common_no"),
					ButtonAAction = () => { },
					ButtonBLabel = _localizationData.Get("Yes"),
					ButtonBAction = Equip
				};
				GenericMessageBoxScreen.Show(data);
			}
		}

		void Equip()
		{
			SharedLogicCommand.CarsModule.SetActiveWeapon(_selectedItemView.ItemId, SelectedCarId);

			// Refreshes the main menu's cars so that they reflect the new weapon.
			var screen = _gui.Get<MainMenuScreen>();
			screen.UpdateCars();
			FullRedraw();
		}

		public void Unequip()
		{
			SharedLogicCommand.CarsModule.SetDefaultWeapon(SelectedCarId);
			FullRedraw();
		}

		void ShowNotEnoughTokens()
		{
			_dialogUtils.WhereToGetWeaponTokensHint();
		}

		void Update()
		{
			UpgradeInfo? current = _upgradesModule.CurrentUpgrade;
			if (current.HasValue && current.Value.Def.ItemId == _selectedItemView.ItemId)
			{
				TimeSpan timeLeft = _upgradesModule.RemainUpgradeTime(_sharedTime.Now);
				// A negative remaining time means the upgrade is due. The button then says so and
				// the timer text is left unchanged.
				if (timeLeft.TotalSeconds < 0)
				{
					_upgradeButtonText.text = _localizationData.Get("upgrade_completed");
				}
				else
				{
					_stringBuilder.Length = 0;
					_stringBuilder.Append(StringCache.FormatTime(timeLeft, _localizationData));
					_upgradeTime.SetText(_stringBuilder);
				}
			}
		}
	}
}
