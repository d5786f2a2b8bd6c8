/*
 * Runs the main menu screen: it shows the squad cars on their stands, the slot unlock buttons, the
 * king chest and battle chest controls, the offer banners and the badges on the menu buttons.
 * Awake injects the dependencies, subscribes to module events, spawns the display cars and unlock
 * buttons, then does a first refresh. OnEnable and the event handlers refresh parts of the UI on
 * demand. Update redraws timers and badges once per second of shared time. Several steps share
 * state through the static arrays CurrentCars and MenuCarSlot.slots, which both hold five entries
 * and are indexed by slot number.
 */
#pragma warning disable 0649
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DraviBex.ServerClientUtils;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.SaveSystem;
using DraviBex.SharedLogic;
using DraviBex.UI;
using DraviBex.Localization;
using UnityDI;

namespace DesertWars
{
    public class MainMenuScreen : MenuScreenBase, IScreen
    {
        /// <summary>
        /// Display cars indexed by menu slot, filled by LoadMenuCarsAndStuff and restyled by
        /// UpdateCars; its length of five matches MenuCarSlot.slots.
        /// </summary>
        public static BodyChanger[] CurrentCars = new BodyChanger[5];

        [DependencyAttribute]
        private DesertWarsConfig _config;
        [DependencyAttribute]
        private Gui _gui;
        [DependencyAttribute]
        private Definitions _defs;
        [DependencyAttribute]
        private LocalizationData _localizationData;
        [DependencyAttribute]
        private DesertWarsOffersModule _offersModule;
        [DependencyAttribute]
        private SharedTime _sharedTime;
        [DependencyAttribute]
        private KingChestModule _kingChestModule;

        [DependencyAttribute]
        private SwitchCamerasWithAnim _switchCamerasWithAnim;
        [DependencyAttribute]
        private DesertWarsQuestsModule _questModule;
        [DependencyAttribute]
        private AchievementModule _achievementModule;
        [DependencyAttribute]
        private UpgradesModule _upgradesModule;
        [DependencyAttribute]
        private CarsModule _carsModule;
        [DependencyAttribute]
        private WeaponsModule _weaponsModule;
        [DependencyAttribute]
        private RateGameModule _rateGameModule;
        [DependencyAttribute]
        private ChestSlotsModule _chestSlotsModule;
        [DependencyAttribute]
        private DesertWarsPremiumShopModule _premiumShopModule;
        [DependencyAttribute]
        private FreeStuffModule _freeStuffModule;
        [DependencyAttribute]
        private DesertWarsChestModule _chestModule;
        [DependencyAttribute]
        private BattleResultsModule _battleResultsModule;
        [DependencyAttribute]
        private BattleResultsCollector _battleResultsCollector;
        [DependencyAttribute]
        private ChestAnimator _chestAnimator;
        [DependencyAttribute]
        private MoneyModule _moneyModule;
        [DependencyAttribute]
        private DesertWarsDailyRewardModule _dailyRewardModule;
        [DependencyAttribute]
        private IStorage _storage;
        [DependencyAttribute]
        private TokenShopModule _tokenShopModule;
        [DependencyAttribute]
        private ExperienceModule _expModule;
        [DependencyAttribute]
        private TutorialModule _tutorialModule;

        [Header("Chests")]
        [SerializeField]
        private TextMeshProUGUI _chestTimer;
        [SerializeField]
        private Color _kingChestInactiveColor;
        [SerializeField]
        private Color _kingChestActiveColor;
        [SerializeField]
        private Image _kingChestIcon;
        [SerializeField]
        private Button _kingChestButton;
        [SerializeField]
        private Slider _kingChestSlider;
        [SerializeField]
        private GameObject[] _kingChestCanOpenEffects;
        [SerializeField]
        private TextMeshProUGUI _kingChestCounter;
        [SerializeField]
        private GameObject _cooldownBlocker;
        [SerializeField]
        private TextMeshProUGUI _cooldownText;
        [SerializeField]
        private Roulette _roulette;
        [SerializeField]
        private PackageOfferBanner _offerBanner;
        [SerializeField]
        private PackageOfferBanner _xmassBanner;
        [SerializeField]
        private MenuButton _spinBattleChestButton;
        [SerializeField]
        private Button _battleChestInfoButton;
        [SerializeField]
        private TextMeshProUGUI _rollChestPrice;
        [SerializeField]
        private GameObject _highlight;

        [Header("Signs")]
        [SerializeField]
        private CanvasGroup _battlePointsIndicator;

        [SerializeField]
        private UnlockSlotButton _unlockSlotButtonPrefab;

        private bool _isFreeCrateSeen;
        private bool _isFreeMoneySeen;
        private bool _isAdsCrateSeen;
        private bool _isAdsMoneySeen;

        /// <summary>
        /// Capacity and maximum capacity are both 128, so this builder cannot grow past 128
        /// characters when Update formats the timer texts into it.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder(128, 128);
        /// <summary>
        /// Index 0 stays empty because the centre slot gets no unlock button; Awake fills indices 1
        /// to 4.
        /// </summary>
        private UnlockSlotButton[] slotButtons = new UnlockSlotButton[5];
        private MenuCarSlot[] slots;
        /// <summary>
        /// The second of shared time that Update last handled, so Update redraws at most once per
        /// second.
        /// </summary>
        private int _seconds;

        private void Awake()
        {
            // Injection must come first, since every subscription below goes through the injected
            // module fields.
            ContainerHolder.Container.BuildUp(this);

            _upgradesModule.OnUpgradeFinished.Subscribe(CheckForUpgrading);
            _localizationData.OnChangeLocale += UpdateOffers;
            _chestSlotsModule.OnSlotsChanged.Subscribe(CheckForUnlocks);
            _premiumShopModule.OnPurchase.Subscribe(CheckForUnlocks);
            _moneyModule.OnChestCoinsChanged.Subscribe(UpdateChestMarker);
            _offersModule.OfferListChanged.Subscribe(UpdateOffers);
            _carsModule.OnSlotUnlocked.Subscribe(OnSlotUnlocked);

            _kingChestButton.onClick.AddListener(OnKingChestClick);
            _spinBattleChestButton.OnClickEvent += SpinBattleChestRoulette;
            _battleChestInfoButton.onClick.AddListener(() =>
           {
               _gui.Show<BattleCratePopup>(GuiScreenType.Dialog, false);
           });

            if (_offersModule.HasNewOffers())
            {
                SharedLogicCommand.DesertWarsOffersModule.UpdateOffers();
            }

            // Maps control names to click handlers; it is assigned before CreateControls, which
            // builds the menu buttons from it.
            _actions = new Dictionary<string, UnityAction>
            {
                {"League", OpenLeadeboard},
                {"QuestCaption", OpenQuests},
                {"Garage", OpenCars},
                {"Shop", OpenPremium}

            };

            CreateControls();

            // Must run before UpdateSlotsAndButtons, because UpdateCars restyles the entries of
            // CurrentCars that this call creates.
            LoadMenuCarsAndStuff();

            // Relies on each MenuCarSlot's Awake having already registered itself in the static
            // array.
            slots = MenuCarSlot.slots;
            for (int i = 1; i < slots.Length; i++)
            {
                // One unlock button per non-centre slot; it tracks its slot's world position, is
                // moved first among its siblings so it draws behind the rest of the menu, and
                // refreshes the slots when that slot is bought.
                var item = Instantiate(_unlockSlotButtonPrefab, transform);
                item.transform.localScale = Vector3.one;
                item.GetComponent<AlignToWorldObject>().Target = slots[i].transform;
                item.transform.SetAsFirstSibling();
                item.Setup(_defs.SlotDefs[i]);
                item.OnPurchase += () => UpdateSlotsAndButtons();
                slotButtons[i] = item;
            }

            // Runs only after slotButtons is filled, because the refresh reads the button of every
            // slot from 1 upwards.
            UpdateSlotsAndButtons();

            // The button at index 2 gets the garage tutorial step, and finishing that step calls
            // DetachMenuButtons; the button at index 1 gets the quests step.
            var tutorial = _buttons[2].gameObject.AddComponent<Tutorial>();
            tutorial.Setup(TutorialStep.MainMenu_OpenGarage, Tutorial.ArrowSide.Top);
            tutorial.OnCompleteAction = DetachMenuButtons;

            tutorial = _buttons[1].gameObject.AddComponent<Tutorial>();
            tutorial.Setup(TutorialStep.MainMenu_OpenQuests, Tutorial.ArrowSide.Top);

            // Needs the slot buttons created above; the step targets the second slot's unlock
            // button and hides that button once it is done.
            tutorial = slotButtons[1].unlockButton.gameObject.AddComponent<Tutorial>();
            tutorial.Setup(TutorialStep.MainMenu_OpenGarage_SecondSlot, Tutorial.ArrowSide.Left);
            tutorial.OnCompleteAction = () => slotButtons[1].gameObject.SetActive(false);

            // Resets the chest price when the shared time allows it; Update repeats the same check
            // every second.
            if(_chestSlotsModule.CanResetPrice(_sharedTime.Now))
            {
                SharedLogicCommand.ChestSlotsModule.ResetPrice();
            }

            if (_battleResultsCollector.BattleResult != null)
            {
                _battleResultsCollector.CleanupResults();
            }
        }

        public void LoadMenuCarsAndStuff()
        {
            // One "Car" prefab from Resources serves both the garage car and all squad display
            // cars.
            var main = Resources.Load("Car") as GameObject;
            var cars = ContainerHolder.Container.Resolve<CarsModule>();
            //for main
            var tutorial = MakeCar(main, GameObject.FindGameObjectWithTag("CarSlot").transform);

            CarSelectScreen.GarageCar = tutorial;

            //for squad
            var team = cars.SquadSlots;
            for (int i = 0; i < MenuCarSlot.slots.Length; i++)
            {
                var slot = MenuCarSlot.slots[i];
                var carOnSlot = MakeCar(main, slot.transform);
                // Gives every menu car the same fixed steering value, so the front wheels show
                // turned while the car is on display.
                carOnSlot.GetComponent<EVP.VehicleController>().steerInput = -0.66f;
                CurrentCars[i] = carOnSlot;
            }

            // Both projector shadows are updated only after all cars are placed.
            GameObject.FindWithTag("GarageShadow").GetComponent<ProjectorShadowController>().UpdateShadow();
            GameObject.FindWithTag("MenuShadow").GetComponent<ProjectorShadowController>().UpdateShadow();

            // Removes the loading camera if one is still in the scene; when none is found, nothing
            // happens.
            var loadCamera = GameObject.FindGameObjectWithTag("LoadingCamera");
            if (loadCamera != null)
            {
                Destroy(loadCamera);
            }
        }

        /// <summary>
        /// Turns a car prefab into a static display model: it spawns the prefab at the slot's
        /// origin, then turns off collision handling, the weapon, its view and turret, the shadow
        /// projector and the flares, and returns the BodyChanger so callers can restyle it.
        /// </summary>
        private BodyChanger MakeCar(GameObject carPrefab, Transform slot)
        {
            var newobj = Instantiate(carPrefab);
            // The false argument keeps the local transform, so the zeroing below places the car
            // exactly on the slot.
            newobj.transform.SetParent(slot, false);
            newobj.transform.localPosition = Vector3.zero;
            newobj.transform.localRotation = Quaternion.identity;

            newobj.GetComponent<CarCollisionScript>().enabled = false;
            var car = newobj.GetComponent<CarScript>();

            car.WeaponController.enabled = false;
            car.WeaponController._view.enabled = false;
            car.WeaponController.TurretController.enabled = false;
            car.WeaponController.TurretController.turret.enabled = false;

            car.ShadowProjector.gameObject.SetActive(false);
            var body = newobj.GetComponent<BodyChanger>();
            body.DisableFlares();
            return body;
        }

        public void UpdateSlotsPosition()
        {
            // Lays the side slots out along local z from slot 0 using the spacing and the
            // per-car-type offsets of the camera controller, and sets each slot's light intensity
            // to 50 unless its car type has an intensity preset.
            var target = MainMenuCameraController.instance;
            var cars = _carsModule.SquadSlots;
            float offset = 0;

            var initPos = MenuCarSlot.slots[0].transform.localPosition;

            for (var i = 0; i < MenuCarSlot.slots.Length; i++)
            {
                float carOffset = 0;
                MenuCarSlot.slots[i].maxLightIntensity = 50;

                if (cars[i] != null)
                {
                    // The squad entry is a car id string that is parsed into CarType to find the
                    // car's size preset.
                    var prestel = target.positionPresets.FirstOrDefault(p => p.type == (CarType)Enum.Parse(typeof(CarType), cars[i]));
                    if (prestel != null)
                        carOffset = prestel.amount;

                    var prestleI = target.intensityPresets.FirstOrDefault(p => p.type == (CarType)Enum.Parse(typeof(CarType), cars[i]));
                    if (prestleI != null)
                        MenuCarSlot.slots[i].maxLightIntensity = prestleI.amount;
                }
                var pos = initPos;
                // Each slot moves back by the distance collected so far plus half its own car
                // offset. With spacing 2 and offsets 1 and 3 for slots 0 and 1, slot 1 sits at
                // initial z minus 4.5 and the running total becomes 8.
                pos.z -= (offset + carOffset / 2);
                if (i > 0)//center position is fixed
                    MenuCarSlot.slots[i].transform.localPosition = pos;

                // The total grows by the spacing plus the whole offset of this car, so longer cars
                // push every later slot further back.
                offset += target.slotsSpacing + carOffset;
            }
        }

        public void UpdateCars()
        {
            // Restyles each occupied slot's display car with its car definition, the definition of
            // its main weapon and the layer of its slot; empty slots keep their previous model.
            var squad = _carsModule.SquadSlots;
            for (int i = 0; i < _carsModule.SquadSlots.Length; i++)
            {
                var slot = squad[i];
                if (slot == null)
                    continue;

                // Throws if a squad id, or its main weapon id, is missing from the definitions
                // dictionaries.
                var carDef = _defs.CarDefDict[slot];

                var weaponId = _carsModule.GetMainWeaponIdbyCarId(slot);
                var weaponDef = _defs.WeaponDefDict[weaponId];

                CurrentCars[i].SetupCarForMenu(carDef, weaponDef, LayerMask.LayerToName(MenuCarSlot.slots[i].gameObject.layer));
            }

            // Car types may have changed, so the slot spacing is recalculated afterwards.
            UpdateSlotsPosition();
        }

        /// <summary>
        /// Overload that lets an event with an int argument, such as level-up, trigger the full
        /// refresh; the argument is ignored.
        /// </summary>
        private void UpdateSlotsAndButtons(int obj)
        {
            UpdateSlotsAndButtons();
        }

        /// <summary>
        /// Updates the cars, then sets each side slot's button, sign and sign mesh from the
        /// unlocked slot count, the squad and the player level.
        /// </summary>
        public void UpdateSlotsAndButtons()
        {
            UpdateCars();

            for (int i = 1; i < slots.Length; i++)
            {
                var btn = slotButtons[i];
                var sign = slots[i].sign;
                // Slots below UnlockedSlots are open; an occupied one hides its button and sign,
                // and an empty one shows the empty sign.
                if (i < _carsModule.UnlockedSlots)
                {
                    if (_carsModule.SquadSlots[i] != null)
                    {
                        btn.gameObject.SetActive(false);
                        sign.SetActive(false);
                    }
                    else
                    {
                        btn.SetUnlocked();
                        sign.SetActive(true);
                        slots[i].SetEmpty();
                    }
                }
                else
                {
                    // Only the slot right after the last unlocked one can be unlocked. For
                    // example, with UnlockedSlots 2, slot 2 is the next slot and slots 3 and 4
                    // stay locked.
                    bool isNextSlot = i == _carsModule.UnlockedSlots;

                    // The next slot becomes purchasable once the player level reaches the level in
                    // its definition, and the camera controller is given that slot's id.
                    if (_expModule.Level >= _carsModule.GetSlotDef(i).Level && isNextSlot)
                    {
                        btn.SetAvailabletoUnlock();
                        MainMenuCameraController.slotId = i;
                    }
                    else
                    {
                        btn.SetLocked(isNextSlot);
                    }
                    sign.SetActive(true);
                    slots[i].SetClosed();
                }
            }
        }

        private void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so level-ups refresh the slots only while
            // the menu is active.
            _expModule.OnLevelUp.Subscribe(UpdateSlotsAndButtons);

            // Coming back while the second battle is started but not finished moves the tutorial
            // to its after-battle step.
            if (_tutorialModule.SecondBattleStarted && !_tutorialModule.SecondBattleFinished)
            {
                Tutorial.CurrentStep = TutorialStep.SecondBattle_StartAfterBattle;
            }

            CheckForUnlocks();

            StringCache.builder.Clear();
            _rollChestPrice.SetText(StringCache.builder.ConcatFormat("{0} <sprite name=money_chest>",_chestSlotsModule.GetCurrentChestPrice()));

            UpdateChestMarker();

            // Progress runs out of 25 stars: with 10 stars the slider shows 0.4 and the counter
            // shows 10/25.
            _kingChestSlider.value = (_kingChestModule.Stars * 1f) / 25f;
            StringCache.builder.Clear();
            _kingChestCounter.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color>/{1}", _kingChestModule.Stars, 25));

            UpdateOffers();

            UpdateSlotsAndButtons();
        }

        private void OnDisable()
        {
            _expModule.OnLevelUp.Unsubscribe(UpdateSlotsAndButtons);
        }

        private void Update()
        {
            // Comparing only the seconds field throttles the work below to one pass per change of
            // the clock second.
            if (_seconds != _sharedTime.Now.Second)
            {
                // While the king chest is on cooldown, the blocker shows the localized time left;
                // otherwise the blocker is hidden.
                if (_kingChestModule.IsInCooldown(_sharedTime.Now))
                {
                    _cooldownBlocker.SetActiveFast(_kingChestModule.IsInCooldown(_sharedTime.Now));
                    _stringBuilder.Clear();
                    _stringBuilder.ConcatFormat(_localizationData.Get("NextKingchestInTime"), StringCache.FormatTime(_kingChestModule.cooldown, _localizationData).ToString());
                    _cooldownText.SetText(_stringBuilder);
                }
                else
                {
                    _cooldownBlocker.SetActiveFast(false);
                }

                // When the price reset happens, the price label is rewritten at once so it never
                // shows the old price.
                if (_chestSlotsModule.CanResetPrice(_sharedTime.Now))
                {
                    SharedLogicCommand.ChestSlotsModule.ResetPrice();

                    StringCache.builder.Clear();
                    _rollChestPrice.SetText(StringCache.builder.ConcatFormat("{0} <sprite name=money_chest>", _chestSlotsModule.GetCurrentChestPrice()));
                }
                _stringBuilder.Clear();
                _stringBuilder.ConcatFormat(_localizationData.Get("battle_crate_timer"), StringCache.FormatTime( _chestSlotsModule.RemainTime(_sharedTime.Now),_localizationData).ToString());
                _chestTimer.SetText(_stringBuilder);
                
                if (_tokenShopModule.CanRefresh(_sharedTime.Now))
                {
                    SharedLogicCommand.TokenShopModule.RefreshShop();
                }

                // The quests badge stays off until the second slot is unlocked, then lights for
                // any completed quest, career quest, step, achievement reward or ready daily
                // reward.
                _buttons[1].ShowNotification(_tutorialModule.SecondSlotUnlocked && (_questModule.AnyCompletedQuests
                    || _questModule.AnyCompletedCareerQuests || _questModule.AnyCompleteSteps || _achievementModule.AnyRewardAvailable
                    || !_dailyRewardModule.IsInCooldown(_sharedTime.Now)));

                // The button at index 3 shows a free indicator when any free item is ready, and a
                // notification while the refreshed token shop is unseen.
                _buttons[3].ShowFreeIndicator(_freeStuffModule.HasAnyFreeStuff(_sharedTime.Now));

                _buttons[3].ShowNotification(!_tokenShopModule.IsSeenAfterRefresh());

                _seconds = _sharedTime.Now.Second;
            }
        }

        private void OnDestroy()
        {
            // Removes the click listeners and the module handlers that Awake registered.
            _kingChestButton.onClick.RemoveAllListeners();
            _upgradesModule.OnUpgradeFinished.Unsubscribe(CheckForUpgrading);
            _localizationData.OnChangeLocale -= UpdateOffers;
            _chestSlotsModule.OnSlotsChanged.Unsubscribe(CheckForUnlocks);
            _premiumShopModule.OnPurchase.Unsubscribe(CheckForUnlocks);
            _moneyModule.OnChestCoinsChanged.Unsubscribe(UpdateChestMarker);
            _offersModule.OfferListChanged.Unsubscribe(UpdateOffers);
            _carsModule.OnSlotUnlocked.Unsubscribe(OnSlotUnlocked);
        }

        public void HighLight(bool show)
        {
            _highlight.SetActiveFast(show);
        }

        private void UpdateOffers()
        {
            SetupOfferBanners();
        }

        private void SetupOfferBanners()
        {
            OfferState state;
            // The checks short-circuit, so the first offer found among first purchase, start and
            // chest fills the main banner.
            if (_offersModule.TryGetOfferOfType(OfferType.First_purchase, out state) || _offersModule.TryGetOfferOfType(OfferType.Start, out state)
                || _offersModule.TryGetOfferOfType(OfferType.Chest, out state))
            {
                _offerBanner.gameObject.SetActive(true);
                _offerBanner.SetOffer(state);
            }
            else
            {
                _offerBanner.gameObject.SetActive(false);
            }

            if (_offersModule.TryGetOfferOfType(OfferType.Chrismast, out state))
            {
                // The Christmas banner is shown whenever the offer is available.
                _xmassBanner.gameObject.SetActive(true);
                _xmassBanner.SetOffer(state);
            }
            else
            {
                _xmassBanner.gameObject.SetActive(false);
            }
        }

        private void UpdateChestMarker()
        {
            // The indicator is fully visible when the player can pay the current chest price: with
            // a price of 100, 100 coins show it and 99 hide it.
            _battlePointsIndicator.alpha = _chestSlotsModule.GetCurrentChestPrice() > _moneyModule.ChestCoins ? 0 : 1;
        }

        private void CheckForUnlocks()
        {
            // The garage badge lights when any car or weapon is ready to be upgraded or unlocked.
            bool carAvailable = _carsModule.HasCarReadyForUpgrade() || _carsModule.HasCarReadyForUnlock() || _weaponsModule.HasWeaponReadyForUpgrade() || _weaponsModule.HasWeaponReadyForUnlock();
            _buttons[2].ShowNotification(carAvailable);
        }

        private void CheckForUpgrading(UpgradeInfo info)
        {
            CheckForUpgrading();
        }

        private void CheckForUpgrading()
        {
            // Shows the upgrade indicator on the garage button while an upgrade is in progress.
            _buttons[2].ShowUpgradeIndicator(_upgradesModule.CurrentUpgrade != null);
        }

        private void OnSlotUnlocked(int slotId, string carId)
        {
            var screen = _gui.Show<SlotUnlockedScreen>(GuiScreenType.Dialog, false);
            screen.Setup(slotId, carId);
        }

        private void OnKingChestClick()
        {
            // Clicks during the cooldown are ignored; the blocker drawn by Update covers this
            // state.
            if (_kingChestModule.IsInCooldown(_sharedTime.Now))
                return;

            // If the chest cannot be opened yet, a popup opens instead of the chest.
            if (!_kingChestModule.CanOpen())
            {
                _gui.Show<SuperChestPopupScreen>(GuiScreenType.Dialog, false);
            }
            else
            {
                // Opening goes through the shared logic command, and the returned rewards are
                // animated as a champion chest using the "chest_crown" definition.
                var rewards = SharedLogicCommand.KingChestModule.TryOpenChest();
                var chestDef = _chestModule.GetChestByTag("chest_crown");
                _chestAnimator.ShowChest(ChestType.Champion, chestDef, rewards);

                // Refreshes the ready effects after opening, since the chest state has changed.
                for (int i = 0; i < _kingChestCanOpenEffects.Length; i++)
                {
                    _kingChestCanOpenEffects[i].SetActiveFast(_kingChestModule.CanOpen());
                }

                CheckForUnlocks();
            }
        }

        private void SpinBattleChestRoulette()
        {
            if (!_chestSlotsModule.CanRollForChest())
            {
                _gui.Show<BattleCratePopup>(GuiScreenType.Dialog, false);
                return;
            }

            // The tag is read before the roll is sent, and its definition drives the animation of
            // the rolled chest.
            var tag = _chestSlotsModule.GetCurrentChestTag();
            var rewards = SharedLogicCommand.ChestSlotsModule.RollForChest();
            // A null result ends the spin with no animation, leaving input enabled.
            if (rewards == null)
            {
                return;
            }

            // UI input stays disabled from here until the roulette invokes its callback and the
            // chest animation starts.
            EventSystem es = EventSystem.current;
            es.enabled = false;

            var chestDef = _chestModule.GetChestByTag(tag);

            _roulette.Spin((ChestType)chestDef.ChestRarity, () =>
            {
                _chestAnimator.ShowChest((ChestType)chestDef.ChestRarity, chestDef, rewards);
                es.enabled = true;
            });
        }

        //for tutorial
        public void OpenGarage()
        {
            DoOpenGarage();
        }

        public void OpenCars()
        {
            DoOpenCars();
        }

        public SetupCarScreen DoOpenGarage()
        {
            return _gui.Show<SetupCarScreen>();
        }

        public CarSelectScreen DoOpenCars()
        {
            return _gui.Show<CarSelectScreen>();
        }

        public WeaponSelectScreen DoChangeMainGun()
        {
            return _gui.Show<WeaponSelectScreen>();
        }

        public void OpenSettings()
        {
            _gui.Show<SettingsScreen>(GuiScreenType.Dialog, false);
        }

        public void OpenLeadeboard()
        {
            // In local-state mode the leaderboard is replaced by a message box whose button only
            // closes it.
            if (_config.UseLocalState)
            {
                MessageBoxScreen.Show(new MessageBoxDef()
                {
                    Caption = "Offline mode",
                    Description = "Please disable offline mode in config",
                    ButtonALabel = "OK",
                    ButtonAAction = () => { }
                });
            }
            else
            {
                _gui.Show<DesertWarsLeaderboard>();
            }
        }

        public void OpenPremium()
        {
            // Opens the shop on the first page with something free, checking chests, then
            // crystals, then soft currency, and falls back to the premium page.
            if (_freeStuffModule.HasFreeCrate(_sharedTime.Now))
            {
                var s = _gui.Show<PremiumShopScreen>();
                PremiumShopScreen.CameFrom = "MainMenu";
                s.ShowChestsScreen();
                return;
            }

            if (_freeStuffModule.HasFreeMoney(_sharedTime.Now))
            {
                var s = _gui.Show<PremiumShopScreen>();
                PremiumShopScreen.CameFrom = "MainMenu";
                s.ShowCrystalsScreen();
                return;
            }

            if (_freeStuffModule.HasFreeSoftMoney(_sharedTime.Now))
            {
                var s = _gui.Show<PremiumShopScreen>();
                PremiumShopScreen.CameFrom = "MainMenu";
                s.ShowSoftScreen();
                return;
            }        

            var s2 = _gui.Show<PremiumShopScreen>();
            PremiumShopScreen.CameFrom = "MainMenu";
            s2.ShowPremiumScreen();
        }

        public void OpenChestShop()
        {
            var s = _gui.Show<PremiumShopScreen>();
            PremiumShopScreen.CameFrom = "MainMenu";
            s.ShowChestsScreen();
        }

        public void OpenQuests()
        {
            _gui.Show<QuestScreen>();
        }

        private void CheckRateGame()
        {
            if (_rateGameModule.IsOfferToRateGame())
            {
                _gui.Show<RateGameScreen>(GuiScreenType.Dialog, false);
            }
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                // On appearing, the menu hides the camera transition, turns on the main camera and
                // the menu camera controller, refreshes the badges and may prompt for a rating.
                case ScreenEvent.WillAppear:
                    _switchCamerasWithAnim.Hide();
                    var camera = GameObject.FindWithTag("MainCamera");
                    camera.GetComponent<Camera>().enabled = true;

                    MainMenuCameraController.instance.enabled = true;
                    CheckForUpgrading();
                    CheckForUnlocks();
                    CheckRateGame();

                    // Once the tutorial is done, the quest screen opens by itself when the daily
                    // rewards page is due.
                    if (_tutorialModule.TutorialCompleted && _dailyRewardModule.IsShowDailyRewardsPage(_sharedTime.Now))
                    {
                        _gui.Show<QuestScreen>();
                    }

                    for (int i = 0; i < _kingChestCanOpenEffects.Length; i++)
                    {
                        _kingChestCanOpenEffects[i].SetActiveFast(_kingChestModule.CanOpen());
                    }

                    break;
                case ScreenEvent.DidDisappear:
                    // The menu camera controller runs only while this screen is visible.
                    MainMenuCameraController.instance.enabled = false;
                    break;
            }
        }
    }
}
