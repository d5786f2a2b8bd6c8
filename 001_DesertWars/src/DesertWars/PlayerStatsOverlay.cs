/*
 * Keeps a top-bar HUD in step with the game modules (player name, premium state, currencies, level
 * and experience, car coolness, league rating) and routes its buttons and the Escape key to
 * screens and dialogs. Awake fills the injected fields, subscribes handlers to module events and
 * button clicks, then draws every value once; OnDestroy removes the same subscriptions. Update
 * polls each frame for the animated experience counter, the free-stuff shop icon and Escape
 * handling, and a coroutine started in OnEnable re-reads premium state every two seconds. The
 * shared StringCache.builder is cleared before each use, and _expAmount is shared by UpdateExp,
 * ShowGainedExp's tween and Update.
 */
using System;
using System.Collections;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DraviBex.ChatClient;
using S;
using DraviBex.Serialized;
using DraviBex.ServerShared;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.ServerClientUtils.Endpoints;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DraviBex.Localization;
using TMPro;
using Random = System.Random;

namespace DesertWars
{
	/// <summary>
	/// Lives on the top-bar GameObject; every [Dependency] field stays null until Awake calls
	/// BuildUp.
	/// </summary>
	public class PlayerStatsOverlay : MonoBehaviour
	{
		[Dependency]
		private DesertWarsPurchaser _desertWarsPurchaser;

		[Dependency]
		private DesertWarsConfig _config;

		[Dependency]
		private RequestQueue _requestQueue;

		[Dependency]
		private DraviBex.UI.Gui _gui;

		[Dependency]
		private MoneyModule _moneyModule;

		[Dependency]
		private ExperienceModule _experienceModule;

		[Dependency]
		private LocalizationData _localizationData;

		[Dependency]
		private CarsModule _carsModule;

		[Dependency]
		private WeaponsModule _weaponsModule;

		[Dependency]
		private DefinitionsContainer _defs;

		[Dependency]
		private PlayerIdentity _playerIdentity;

		[Dependency]
		private DesertWarsLeaderboardModule _desertWarsLeaderboardModule;

		[Dependency]
		private SharedTime _sharedTime;

		[Dependency]
		private PremiumModule _premiumModule;

		[Dependency]
		private HonorPointsCalculator _honorPointsCalculator;

		[Dependency]
		private UpgradesModule _upgradesModule;

		[Dependency]
		private DesertWarsNotificationsManager _notificationsManager;

		[Dependency]
		private FreeStuffModule _freeStuffModule;

		[Dependency]
		private ChatClientUnity _chat;
		
		[Dependency]
		private TutorialModule _tutorial;

		#region UI references

		[SerializeField]
		private TextMeshProUGUI _caption;
		
		[SerializeField]
		private TextMeshProUGUI _leagueName;

		[SerializeField]
		private Color _defaultColor;

		[SerializeField]
		private Color _premiumColor;

		[SerializeField]
		private GameObject _premiumSign;

		[Header("Money")]
		
		[SerializeField]
		private TextMeshProUGUI _ingameMoney;

		[SerializeField]
		private TextMeshProUGUI _realMoney;

		[SerializeField]
		private TextMeshProUGUI _chestMoney;

		[SerializeField]
		private TextMeshProUGUI _allMoney;

		[Header("Exp")]
		
		[SerializeField]
		private TextMeshProUGUI _levelText;

		[SerializeField]
		private TextMeshProUGUI _expText;

		[SerializeField]
		private Image _expBar;

		[SerializeField]
		private DiagonalCutSlider _expSlider;
        
		[SerializeField]
		private DiagonalCutSlider _coolnessSlider;
        
		[SerializeField]
		private DiagonalCutSlider _leagueSlider;

		[SerializeField]
		private TextMeshProUGUI _myLeagueName;
		
		[SerializeField]
		private Image _myLeagueIcon;

		[SerializeField]
		private TextMeshProUGUI _expTxt;

		[SerializeField]
		private TextMeshProUGUI _earnedExpTxt;

		[SerializeField]
		private Image _lastExpSld;

		[SerializeField]
		private Image _earnedExpSld;

		[Header("Buttons")]
		
		[SerializeField]
		private Button _addMoneyButton;

		[SerializeField]
		private Button _chatButton;

		[SerializeField]
		private Button _profileButton;

		[SerializeField]
		private Button _levelButton;

		[SerializeField]
		private Button _backButton;
		
		[SerializeField]
		private Button _ratingButton;

		[SerializeField]
		private Button _settingsButton;

		[Header("League")]
		
		[SerializeField]
		private TextMeshProUGUI _ratingTxt;

		[SerializeField]
		private TextMeshProUGUI _earnedRatingTxt;

		[SerializeField]
		private Image _lastRatingSld;

		[SerializeField]
		private Image _earnedRatingSld;

		[SerializeField]
		private Image _shopIcon;

		[SerializeField]
		private Sprite _hasFreeSprite;

		[SerializeField]
		private Sprite _defaultShopSprite;

		[SerializeField]
		private GameObject _marker;

		[SerializeField]
		private Button _addSoft;

		[SerializeField]
		private Button _addReal;

		[SerializeField]
		private Button _addPoints;
		
		#endregion

		/// <summary>
		/// Sum of the highest car hit points and the highest weapon damage across all upgrade defs,
		/// recomputed on each car change.
		/// </summary>
		private float _maxCoolness;

		/// <summary>
		/// Kept in a field so OnDestroy can unsubscribe the same delegate instance; a fresh lambda
		/// there would not match the subscribed one.
		/// </summary>
		private Action<string> _calculaceCoolness;

		/// <summary>
		/// Experience value currently shown; while it differs from the module's Exp, Update
		/// rewrites the label every frame, which lets ShowGainedExp's tween count up visibly.
		/// </summary>
		private int _expAmount;

		private string expString;

		/// <summary>
		/// Last seen free-stuff state, so Update swaps the shop sprite only when that state flips.
		/// </summary>
		private bool _hasFreeStuff;

		private void Awake()
		{
			// Must run first, because every subscription below reads an injected field.
			ContainerHolder.Container.BuildUp(this);
			
			_playerIdentity.OnPlayerNameChanged.Subscribe(OnPlayerNameUpdate);
			_premiumModule.OnBuyPremium.Subscribe(UpdatePremium);
			
			_moneyModule.OnIngameChanged.Subscribe(UpdateMoney);
			_moneyModule.OnRealChanged.Subscribe(UpdateMoney);
			_moneyModule.OnChestCoinsChanged.Subscribe(UpdateMoney);

			_experienceModule.OnExperienceChanged.Subscribe(UpdateExp);
			_localizationData.OnChangeLocale += UpdateExp;
			_experienceModule.OnLevelUp.Subscribe(LevelUp);

			// The car id is discarded; coolness is always read from the active car.
			_calculaceCoolness = carId => CalculateCarCoolness();
			_carsModule.OnCarChanged.Subscribe(_calculaceCoolness);
			_gui.OnChangeScreen += ShowBackButton;
			
			_upgradesModule.OnUpgradeFinished.Subscribe(ShowGainedExp);

			_addMoneyButton.onClick.AddListener(OpenBankScreen);
			_chatButton.onClick.AddListener(OpenChat);
			_profileButton.onClick.AddListener(OpenProfile);
			_levelButton.onClick.AddListener(OpenProfile);
			_backButton.onClick.AddListener(BackButton);
			
			_ratingButton.onClick.AddListener(OpenLeadeboard);

			_settingsButton.onClick.AddListener(OpenSettings);

			_desertWarsLeaderboardModule.OnHonorPointsChanged.Subscribe(OnHonorPointsChanged);

			_chat.OnReceiveChannelMessage += ChatOnOnReceiveMessage;

			// Initial shop sprite; after this, Update keeps it current.
			_shopIcon.sprite = !_freeStuffModule.HasAnyFreeStuff(_sharedTime.Now) ? _defaultShopSprite : _hasFreeSprite;

			// Draws the current values once, since the subscribed events only fire on later
			// changes.
			UpdateMoney();
			UpdateExp();
			OnPlayerNameUpdate();
			UpdatePremium();
			ShowBackButton();

			// The true argument includes inactive children, so the hidden back or settings button
			// also gets the click sound.
			var buttons = this.GetComponentsInChildren<Button>(true);
			
			foreach (var button in buttons)
			{
				button.onClick.AddListener(() => { MasterAudio.PlaySound("UiClick"); });
			}
			
			OnHonorPointsChanged();
		}

		private void OnEnable()
		{
			UpdatePremium();
			// Unity stops a coroutine when its object is disabled, so the premium poll is
			// restarted on each enable.
			StartCoroutine(CheckPremium());
			// The chat marker is shown again whenever the bar is enabled.
			_marker.SetActive(true);
		}

		private void Update()
		{
			// During the ShowGainedExp tween, _expAmount lags Exp, so each frame shows the
			// intermediate count; once the two are equal the label is left alone.
			if (_expAmount != _experienceModule.Exp)
			{
				StringCache.builder.Length = 0;
				_earnedExpTxt.SetText(StringCache.builder.Append(_expAmount));
			}

			if (_hasFreeStuff != _freeStuffModule.HasAnyFreeStuff(_sharedTime.Now))
			{
				_shopIcon.sprite = !_freeStuffModule.HasAnyFreeStuff(_sharedTime.Now) ? _defaultShopSprite : _hasFreeSprite;
				_hasFreeStuff = _freeStuffModule.HasAnyFreeStuff(_sharedTime.Now);
			}
			
			// Escape does nothing until the tutorial is completed.
			if (Input.GetKeyDown(KeyCode.Escape) && _tutorial.TutorialCompleted)
			{
				if (_gui.IsLoading)
					return;

				if (_gui.TopOverlay != null)
				{
					// Victory and defeat overlays swallow Escape, so a match result cannot be
					// skipped this way.
					if (_gui.TopOverlay.GetType() == typeof(VictoryScreen) || _gui.TopOverlay.GetType() == typeof(DefeatScreen))
						return;
				}
                
				if (_gui.AnyVisibleDialog)
                {
                    // Reward popups are never closed by Escape.
                    if (_gui.TopDialog.GetType() == typeof(RewardsPopupScreen))
                        return;
                    
                    var genericMessageBoxScreen = _gui.TopDialog.GetComponent<GenericMessageBoxScreen>();

                    // A generic message box flagged as not auto-hiding stays open until its own
                    // buttons are used.
                    if (genericMessageBoxScreen != null && genericMessageBoxScreen.IsAutoHide == false)
                    {
                        return;
                    }
                    
                    // Any other top dialog is closed, and the underlying screen stays where it is.
                    _gui.Close(_gui.TopDialog.gameObject);
                }
                else if (_gui.TopOverlay != null && _gui.TopOverlay.GetType() == typeof(DeleteDataConfirmationScreen))
                {
	                // The delete-data confirmation overlay is closed without navigating back.
	                _gui.Close(_gui.TopOverlay.gameObject);
                    return;
                }
                else
                {
                    // With no dialog or special overlay, Escape behaves like the back button:
                    // navigate back, or offer to exit on the main menu.
                    BackButton();
                }
            }
		}

		private void OnDestroy()
		{
			if (_moneyModule != null)
			{
				_moneyModule.OnIngameChanged.Unsubscribe(UpdateMoney);
				_moneyModule.OnRealChanged.Unsubscribe(UpdateMoney);
				_moneyModule.OnChestCoinsChanged.Unsubscribe(UpdateMoney);
			}

			if (_experienceModule != null)
			{
				_experienceModule.OnExperienceChanged.Unsubscribe(UpdateExp);
				_experienceModule.OnLevelUp.Unsubscribe(LevelUp);
			}

			if (_carsModule != null)
			{
				_carsModule.OnCarChanged.Unsubscribe(_calculaceCoolness);
			}

			if (_gui != null)
			{
				_gui.OnChangeScreen -= ShowBackButton;
			}

			if (_playerIdentity != null)
		{
				_playerIdentity.OnPlayerNameChanged.Unsubscribe(OnPlayerNameUpdate);
		}
			
			if (_premiumModule != null)
			{
				_premiumModule.OnBuyPremium.Unsubscribe(UpdatePremium);
			}

			if (_localizationData != null)
			{
				_localizationData.OnChangeLocale -= UpdateExp;
			}

			if (_upgradesModule != null)
			{
				_upgradesModule.OnUpgradeFinished.Unsubscribe(ShowGainedExp);
			}

			// RemoveAllListeners also drops the click-sound listeners added in Awake.
			_addMoneyButton.onClick.RemoveAllListeners();
			_chatButton.onClick.RemoveAllListeners();
			_profileButton.onClick.RemoveAllListeners();
			_levelButton.onClick.RemoveAllListeners();
			_backButton.onClick.RemoveAllListeners();
			_ratingButton.onClick.RemoveAllListeners();
			_settingsButton.onClick.RemoveAllListeners();

			_desertWarsLeaderboardModule.OnHonorPointsChanged.Unsubscribe(OnHonorPointsChanged);
            
			_chat.OnReceiveChannelMessage -= ChatOnOnReceiveMessage;
		}

		private void ChatOnOnReceiveMessage(ChatMessage chatMessage)
		{
			// The marker is an unread hint: hidden while the chat screen is the top overlay, shown
			// for messages arriving anywhere else.
			if (_gui.TopOverlay != null && _gui.TopOverlay.GetType() == typeof(ChatScreen))
			{
				_marker.SetActive(false);
			}
			else
			{
				_marker.SetActive(true);
			}
		}

		private void LevelUp(int level)
		{
			// Find takes the first experience def whose Level matches; the notification carries
			// that def's Id and the new level.
			var def = _defs.Defs.ExperienceDefs.Find(x => x.Level == level);
			_notificationsManager.AddNotification(new NotificationContainer()
			{
				Type = NotificationType.Level,
				ContentId = def.Id,
				ShowInTutorial = true,
				ContentAmount = level
			});
		}
		
		private void OnHonorPointsChanged()
		{
			StringCache.builder.Length = 0;
			// The league name comes from the league's Name key looked up through localization.
			_leagueName.SetText(StringCache.builder.Append(_localizationData.Get(_desertWarsLeaderboardModule.League.Name)));
			
			_myLeagueName.text = _honorPointsCalculator.GetLocalizedLeagueName();
			_myLeagueIcon.sprite = _honorPointsCalculator.GetLeagueIcon();
			
			if (_leagueSlider != null)
			{
				// The slider is scaled between the current league's minimum and maximum honor
				// points.
				_leagueSlider.OnValueChange(
					_desertWarsLeaderboardModule.HonorPoints,
					_desertWarsLeaderboardModule.GetMinHonorPointsForLeague(_desertWarsLeaderboardModule.League),
					_desertWarsLeaderboardModule.GetMaxHonorPointForLeague(_desertWarsLeaderboardModule.League)
				);
			}

			StringCache.builder.Length = 0;
			_earnedRatingTxt.SetText(StringCache.builder.Append(_desertWarsLeaderboardModule.HonorPoints));
			StringCache.builder.Length = 0;
			// The label reads "/max", with the max cast to int; the current points are shown by
			// _earnedRatingTxt.
			_ratingTxt.SetText(StringCache.builder.ConcatFormat("/{0}", (int)_desertWarsLeaderboardModule.GetMaxHonorPointForLeague(_desertWarsLeaderboardModule.League)));

			// Fill is points over the league maximum, e.g. 300 of 1000 gives 0.3; both bars get
			// the same value, so no earned segment shows.
			float needRating = (float)_desertWarsLeaderboardModule.HonorPoints /
			                  _desertWarsLeaderboardModule.GetMaxHonorPointForLeague(_desertWarsLeaderboardModule.League);
			_earnedRatingSld.fillAmount = needRating;
			_lastRatingSld.fillAmount = needRating;
		}

		private IEnumerator CheckPremium()
		{
			// Runs until the coroutine is stopped, for example when the object is disabled.
			while (true)
			{
				yield return new WaitForSeconds(2);
				UpdatePremium();
			}
		}

		private void CalculateCarCoolness()
		{
			var carWeapon = _carsModule.ActiveCarClone;
			// Coolness is car upgrade hit points plus the damage of the main weapon's upgrade.
			var coolnessCar = _defs.Defs.CarUpgradeDefDict[carWeapon.UpgradeId];
			// With no weapon upgrade id, the weapon's first upgrade supplies the damage.
			var coolnessWeapon = !String.IsNullOrEmpty(carWeapon.MainWeaponUpgradeId)
				? _defs.Defs.WeaponUpgradeDefDict[carWeapon.MainWeaponUpgradeId]
				: _weaponsModule.GetFirstUpgrade(carWeapon.MainWeaponId);
			var coolnessNum = coolnessCar.HitPoints + coolnessWeapon.Damage;

			float maxHpCar = 0;
			for (int i = 0; i < _defs.Defs.CarUpgradeDefs.Count; i++)
			{
				int currentHp = _defs.Defs.CarUpgradeDefs[i].HitPoints;
				if (currentHp > maxHpCar)
				{
					maxHpCar = currentHp;
				}
			}

			float maxHpWeapon = 0;
			for (int i = 0; i < _defs.Defs.WeaponUpgradeDefs.Count; i++)
			{
				float currentDamage = _defs.Defs.WeaponUpgradeDefs[i].Damage;
				if (currentDamage >= maxHpWeapon)
				{
					maxHpWeapon = currentDamage;
				}
			}

			// E.g. max car HP 500 and max weapon damage 120 give 620; a car with 300 HP and 60
			// damage then fills the slider to 360 on 0..620.
			_maxCoolness = maxHpCar + maxHpWeapon;
			
			if (_coolnessSlider != null)
			{
                _coolnessSlider.OnValueChange(coolnessNum, 0, _maxCoolness);
			}
		}

		private void UpdateExp()
		{
			StringCache.builder.Length = 0;
			StringCache.builder.Append(_experienceModule.Level);
			_levelText.SetText(StringCache.builder);
			
			StringCache.builder.Length = 0;
			StringCache.builder.ConcatFormat("/{0}", _experienceModule.NextLevelExp);
			_expTxt.SetText(StringCache.builder);

			_expAmount = _experienceModule.Exp;
			// Float division gives the bar ratio, e.g. 250 of 1000 gives 0.25.
			float expRel = (float) _experienceModule.Exp / (float) _experienceModule.NextLevelExp;

			// Both bars are set equal, so no gained-experience segment is visible.
			_lastExpSld.fillAmount = expRel;
			_earnedExpSld.fillAmount = expRel;
			
			StringCache.builder.Length = 0;
			// _expAmount was synced above, so Update stops rewriting this label.
			_earnedExpTxt.SetText(StringCache.builder.Append(_experienceModule.Exp));
		}

		public void ShowGainedExp(UpgradeInfo upgradeInfo)
		{
			StringCache.builder.Length = 0;

			int exp = upgradeInfo.Def.ExpGain;
			// Rewinds the shown count to the value before the upgrade's gain, so it can count back
			// up.
			_expAmount = _experienceModule.Exp - exp;
			StringCache.builder.ConcatFormat("/{0}", _experienceModule.NextLevelExp);
			_expTxt.SetText(StringCache.builder);

			float lastExpRel = (float) (_experienceModule.Exp - exp) / (float) _experienceModule.NextLevelExp;
			var currentExpRel = (float) _experienceModule.Exp / (float) _experienceModule.NextLevelExp;

			// Gives the gain a minimum visible width: with next 1000, exp 520 and gain 20, last is
			// 0.50 and current 0.52; the gap of 0.02 is below 0.05, so the target becomes 0.57.
			if (currentExpRel - lastExpRel < 0.05)
			{
				currentExpRel += 0.05f;
			}

			// Both bars start at the old ratio, and only the earned bar grows.
			_lastExpSld.fillAmount = lastExpRel;
			_earnedExpSld.fillAmount = lastExpRel;

			Sequence s = DOTween.Sequence();
			// After a 2 second delay, the earned bar fills to the target over 1 second.
			s.Append(DOTween.To(() => this._earnedExpSld.fillAmount, x => this._earnedExpSld.fillAmount = x, currentExpRel, 1f).SetDelay(2));
			// Inserted at time 0, so the counter tween runs in parallel with the bar; Update
			// renders its intermediate values.
			s.Insert(0, DOTween.To(() => this._expAmount, x => this._expAmount = x, _experienceModule.Exp, 1f)
				.SetDelay(2)
				.OnComplete(() =>
				{
					// On completion the base bar catches up and the final count is written.
					_lastExpSld.fillAmount = currentExpRel;
					StringCache.builder.Length = 0;
					_earnedExpTxt.SetText(StringCache.builder.Append(_expAmount));
				}));

			s.Play();
		}

		private void UpdateMoney()
		{
			StringCache.builder.Length = 0;

			// One rich-text string with TextMeshPro sprite tags, in the order chest coins, in-game
			// (soft) money, real (hard) money; all three money events redraw it.
			StringCache.builder.ConcatFormat("<sprite name=money_chest> {0}   <sprite name=money_soft><sprite name=add_small> {1}   <sprite name=money_hard><sprite name=add_small> {2}", 
				_moneyModule.ChestCoins, _moneyModule.Ingame, _moneyModule.Real);

			_allMoney.SetText(StringCache.builder);
		}

		/// <summary>
		/// The argument is ignored and the current name is read; the null default lets Awake call
		/// it with no argument.
		/// </summary>
		private void OnPlayerNameUpdate(string newName = null)
		{
			_caption.text = _playerIdentity.PlayerName;
		}

		private void UpdatePremium()
		{
			// Premium shows as a caption colour and a badge, both driven by any active
			// subscription.
			_caption.color = _desertWarsPurchaser.IsAnySubscriptionActive() ? _premiumColor : _defaultColor;
			_premiumSign.SetActive(_desertWarsPurchaser.IsAnySubscriptionActive());
		}
		
		/// <summary>
		/// Adapter matching the OnChangeScreen event signature; the screens passed in are ignored.
		/// </summary>
		private void ShowBackButton(Component from, Component to)
		{
			ShowBackButton();
		}
        
		private void ShowBackButton()
		{
			// The main menu is recognised by its GameObject name: there, settings replaces back;
			// on every other screen, back is shown.
			if (_gui.TopScreen != null && _gui.TopScreen.name == "MainMenuScreen")
			{
				_backButton.gameObject.SetActive(false);
				_settingsButton.gameObject.SetActive(true);
			}
			else
			{
				_backButton.gameObject.SetActive(true);
				_settingsButton.gameObject.SetActive(false);
			}
		}

		public void BackButton()
		{
			// With no top screen, or on the main menu, this falls through to the exit confirmation
			// instead of navigating.
			if (_gui.TopScreen != null && _gui.TopScreen.name != "MainMenuScreen")
			{
				_gui.GoBack();
			}
			else
			{
				GenericMessageBoxDef messageBoxDef = new GenericMessageBoxDef();

				messageBoxDef.Icon = "message_box_assert";
				messageBoxDef.Caption = _localizationData.Get("Exit");
				messageBoxDef.Description = _localizationData.Get("ExitFromGameConfirm");
				messageBoxDef.ButtonALabel = _localizationData.Get("Yes");
				messageBoxDef.ButtonAAction = () =>
				{
					// Only the Yes button quits the application; No closes with no action.
					Application.Quit();
				};
				messageBoxDef.ButtonBLabel = _localizationData.Get("common_no");
				messageBoxDef.ButtonBAction = () => { };

				GenericMessageBoxScreen.Show(messageBoxDef);
			}
		}

		/// <summary>
		/// Static, so it resolves the Gui from the container instead of using injected fields.
		/// </summary>
		public static void OpenBankScreen()
		{
			var messageBoxManager = ContainerHolder.Container.Resolve<DraviBex.UI.Gui>();
			var popup = messageBoxManager.Show<PremiumShopScreen>();

			// CameFrom is set after Show but before ShowCrystalsScreen, so it is in place when the
			// crystals tab opens.
			PremiumShopScreen.CameFrom = "TopPlusButton";
			popup.ShowCrystalsScreen();
		}

		private void OpenSettings()
		{
			SettingsScreen screen = _gui.Show<SettingsScreen>();
			// Opens the settings screen on its first tab.
			screen.ShowTab(0);
		}

		private void OpenLeadeboard()
		{
			// In local-state mode the leaderboard is not opened, and a fixed English message is
			// shown instead.
			if (_config.UseLocalState)
			{
				var messageBoxDef = new MessageBoxDef();

				messageBoxDef.Caption = "Offline mode";
				messageBoxDef.Description = "Please disable offline mode in config";
				messageBoxDef.ButtonALabel = "OK";
				messageBoxDef.ButtonAAction = () => { };

				MessageBoxScreen.Show(messageBoxDef);
				return;
			}
			
			_gui.Show<DesertWarsLeaderboard>();
		}

		private void OpenProfile()
		{
			var messageBoxDef = new GenericMessageBoxDef();

			// Shows the level hint box, then logs premium status and remaining time.
			messageBoxDef.Icon = "message_box_info";
			messageBoxDef.Caption = _localizationData.Get("Level");
			messageBoxDef.Description = _localizationData.Get("levelup_hint");
			messageBoxDef.ButtonALabel = _localizationData.Get("common_ok");
			messageBoxDef.ButtonAAction = () => {};

			GenericMessageBoxScreen.Show(messageBoxDef);

			// Stays zero when there is no active subscription, so the log then prints a zero span.
			TimeSpan timeSpan = TimeSpan.FromSeconds(0);

			SubscriptionInfo subscriptionInfo = _desertWarsPurchaser.GetActiveSubscriptionInfo();
			if (subscriptionInfo != null)
			{
				timeSpan = subscriptionInfo.getExpireDate() - DateTime.UtcNow;
			}

			Debug.Log("PREMIUM: " + _desertWarsPurchaser.IsAnySubscriptionActive() + " " + timeSpan);
		}

		public void OpenChat()
		{
			_gui.Show<ChatScreen>(DraviBex.UI.GuiScreenType.Dialog, false);
			// Opening chat clears the unread marker.
			_marker.SetActive(false);
		}
	}
}
