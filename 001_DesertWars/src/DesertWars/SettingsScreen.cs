/*
 * Settings tab panel. Awake injects dependencies and opens the first tab, then Start fills the
 * controls from live state: volume sliders from the audio mixer, one entry per language, quality
 * toggles, player ID and build version. User changes go straight back out. Sliders write the
 * mixer, PlayerPrefs and the MasterAudio level, language entries set the current locale, and
 * toggles set the quality level. Handlers on the localization and login services keep the language
 * highlight and sign-in labels current, and OnDestroy removes them. Server calls for promo codes
 * and data deletion go through the request queue.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DraviBex.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using UnityEngine.Audio;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.QualitySwitcher;
using DraviBex.SharedLogic.Modules;
using MessagePack;

namespace DesertWars
{
    public class SettingsScreen : TabPanel
    {
        [Dependency]
        private AndroidNotifications _androidNotifications;

        [Dependency]
        private PlayerIdentity _playerIdentity;

        [Dependency]
        private LocalizationData _localization;

        [Dependency]
        private GooglePlayLoginIntegration _googlePlayLoginIntegration;

        [Dependency] 
        private QualitySettingsManager _qualitySettingsManager;

        [Dependency] 
        private AudioMixerSettingsLoader _audioMixerLoader;

        [Dependency]
        private LevelInitializer _levelInitializer;

        [Dependency]      
        private SpritesDatabase _spritesDatabase;

        [Dependency] 
        private RequestQueue _requestQueue;

        /// <summary>
        /// MusicKey and SoundsKey are both the exposed audio mixer parameter names and the
        /// PlayerPrefs keys that the same values are saved under.
        /// </summary>
        public const string MusicKey = "Music";
        public const string SoundsKey = "Sounds";
        public const string SoundsKeyNormalized = "SoundsNormalized";
        /// <summary>
        /// PlayerPrefs key for the control scheme: SetButtons writes 0 and SetJoystick writes 1.
        /// </summary>
        public const string InputKey = "Input";

        [Header("Sound and music")]

        [SerializeField]
        private AudioMixer _audioMixer;

        [SerializeField] 
        private Slider _soundVolume;

        [SerializeField]
        private Slider _musicVolume;

        [Header("Language")]

        [SerializeField] 
        private Transform _languageContainer;

        [SerializeField] 
        private LanguageItem _languageItem;

        /// <summary>
        /// Holds the created entries in Languages order, minus the skipped locale;
        /// UpdateLanguageInstance walks this list to move the highlight.
        /// </summary>
        private List<LanguageItem> _languageItems;

        [Header("Google play / Game Center")]
        [SerializeField]
        private TMPro.TextMeshProUGUI _googlePlayStatus;

        [SerializeField]
        private TMPro.TextMeshProUGUI _googlePlayButtonLabel;

        [SerializeField]
        private GameObject _socialNetworkButton;

        [SerializeField]
        private Image _googlePlayIcon;

        [Header("Graphics quality")]
        [SerializeField]
        private Toggle[] _qualityToggles;

        [Header("Misc Data")]
        [SerializeField]
        private TMPro.TextMeshProUGUI _buildVersion;

        [SerializeField]
        private TMPro.TextMeshProUGUI _playerId;

        [Header("PromoCodes")]
        [SerializeField]
        private TMPro.TMP_InputField _promoCode;

        [SerializeField]
        private GameObject _promoCodesBtn;

        private AudioMixerGroup _soundsGroup;
        private AudioMixerGroup _musicGroup;

        /// <summary>
        /// Both sliders span minVolume to maxVolume. The very bottom is written as muteVolume
        /// instead of -40, so the lowest position silences the group rather than leaving it quiet.
        /// </summary>
        private const float minVolume = -40;
        private const float muteVolume = -100;

        private const float maxVolume = 0;

        [Dependency]
        private Gui _gui;
        private void Start()
        {
            _localization.OnChangeLocale += UpdateLanguageInstance;
            _localization.OnChangeLocale += UpdateSocialNetwork;

            _languageItems = new List<LanguageItem>(_localization.Languages.Count);

            _audioMixer.GetFloat(SoundsKey, out float sounds);
            // The range is set before value, otherwise the slider's default range would clamp the
            // mixer reading. A saved mute value of -100 lies below minVolume, so it shows as the
            // slider minimum.
            _soundVolume.maxValue = maxVolume;
            _soundVolume.minValue = minVolume;
            _soundVolume.value = sounds;

            _audioMixer.GetFloat(MusicKey, out float music);
            _musicVolume.maxValue = maxVolume;
            _musicVolume.minValue = minVolume;
            _musicVolume.value = music;

            // The listeners are attached after the initial values, so the setup above doesn't call
            // SetSoundVolume or SetMusicVolume and write back to the mixer and PlayerPrefs.
            _soundVolume.onValueChanged.AddListener(SetSoundVolume);
            _musicVolume.onValueChanged.AddListener(SetMusicVolume);

            _playerId.text = "ID: " + _requestQueue.PlayerId;       
        
            // The experiment group becomes a letter after the build version: group 0 gives "a" and
            // group 1 gives "b", so the text ends in ".b".
            var experiment = _playerIdentity.ExperimentGroup;
            char abVariant = (char)('a' + experiment);
            _buildVersion.text = BuildVersionHelper.GetBuildVersion() + "." + abVariant;
        
            // Clones the _languageItem template once per locale, skipping it_IT. LanguageId keeps
            // the index into the full Languages list, not the clone's position. instance is
            // declared inside the loop, so each click handler captures its own entry.
            for (int i = 0; i < _localization.Languages.Count; i++)
            {
                if (_localization.Languages[i] == "it_IT")
                    continue;

                var locale = _localization.Languages[i];
                LanguageItem instance = Instantiate(_languageItem, _languageContainer, false);
                instance.Name.text = _localization.Get(locale);
                instance.LanguageId = i;
                instance.Language = _localization.Languages[i];
                instance.SetSelected(_localization.Languages[i] == _localization.CurrentLocale);
                instance.Button.onClick.AddListener(() =>
                {
                    // This only changes the locale; UpdateLanguageInstance moves the highlight
                    // when OnChangeLocale fires.
                    _localization.CurrentLocale = _localization.Languages[instance.LanguageId];
                });
                _languageItems.Add(instance);
            }

            // Hides the template so it doesn't appear as an extra entry beside its clones.
            _languageItem.gameObject.SetActive(false);

            _googlePlayLoginIntegration.OnStateChanged += UpdateSocialNetwork;
            // Called directly once so the sign-in labels are correct before the first state or
            // locale change.
            UpdateSocialNetwork();

            var quality = _qualitySettingsManager.CurrentQuality;
            for (int i = 0; i < _qualityToggles.Length; i++)
            {
                // The for variable is shared by all iterations, so each closure copies it into
                // qualityLevel. Capturing i directly would make every toggle pass the final value
                // of i.
                var qualityLevel = i;
                _qualityToggles[i].isOn = (i == quality);
                _qualityToggles[i].onValueChanged.AddListener((bool isOn) =>
                {
                    // Switching a toggle off also raises onValueChanged; only the toggle that was
                    // turned on applies its level.
                    if (isOn)
                    {
                        _qualitySettingsManager.SetQualityByUserChoice(qualityLevel);
                    }
                });
            }

            // Passing true includes inactive children, so buttons on hidden tabs also get the
            // click sound. Because this runs after the language loop, the new entries are covered
            // too.
            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(() => { MasterAudio.PlaySound("UiClick"); } );
            }

            _promoCodesBtn.SetActive(Application.platform != RuntimePlatform.IPhonePlayer);
        }

        /// <summary>
        /// Highlights the entry whose locale string equals CurrentLocale and clears all the others.
        /// </summary>
        private void UpdateLanguageInstance()
        {
            for (int i = 0; i < _languageItems.Count; i++)
            {
                _languageItems[i].SetSelected(_languageItems[i].Language == _localization.CurrentLocale);
            }
        }

	    /// <summary>
	    /// Redraws the sign-in status text, button label and icon from LoggedIn. It is subscribed
	    /// to both OnStateChanged and OnChangeLocale, so login changes and language changes both
	    /// refresh it.
	    /// </summary>
	    private void UpdateSocialNetwork()
        {
            // On iPhone the button label never changes and the button shows only while signed out.
            // On other platforms the button stays visible and its label switches between enable
            // and disable.
            if (Application.platform == RuntimePlatform.IPhonePlayer) 
            {
                // StringCache.builder is a shared static builder, so its Length is reset to 0
                // before each reuse to drop earlier content.
                StringCache.builder.Length = 0;
                StringCache.builder.Append(!_googlePlayLoginIntegration.LoggedIn
                    ? _localization.Get("game_center_games_disabled")
                    : _localization.Get("game_center_games_enabled"));
                _googlePlayStatus.SetText(StringCache.builder);
                _googlePlayButtonLabel.SetText(_localization.Get("game_center_games_enable"));

                _socialNetworkButton.SetActive(!_googlePlayLoginIntegration.LoggedIn);
                _googlePlayIcon.enabled = false;
            } else {
                StringCache.builder.Length = 0;
                StringCache.builder.Append(!_googlePlayLoginIntegration.LoggedIn ? _localization.Get("google_play_games_disabled") : _localization.Get("google_play_games_enabled"));
                _googlePlayStatus.SetText(StringCache.builder);

                StringCache.builder.Length = 0;
                StringCache.builder.Append(!_googlePlayLoginIntegration.LoggedIn ? _localization.Get("google_play_games_enable") : _localization.Get("google_play_games_disable"));
                _googlePlayButtonLabel.SetText(StringCache.builder);

                _googlePlayIcon.enabled = true;
            }
        }

        /// <summary>
        /// Logout is followed by a direct refresh. After Login, the labels update through the
        /// OnStateChanged subscription.
        /// </summary>
        public void OnClickGooglePlay()
        {
            if (_googlePlayLoginIntegration.LoggedIn)
            {
                _googlePlayLoginIntegration.Logout();
                UpdateSocialNetwork();
            }
            else
            {
                _googlePlayLoginIntegration.Login(true);
            }
        }


        private int LocaleIndex => _localization.Languages.IndexOf(_localization.CurrentLocale);

        /// <summary>
        /// Removes the handlers added in Start so the localization and login services stop calling
        /// into this destroyed screen.
        /// </summary>
        private void OnDestroy()
        {
            _googlePlayLoginIntegration.OnStateChanged -= UpdateSocialNetwork;

            _localization.OnChangeLocale -= UpdateLanguageInstance;
            _localization.OnChangeLocale -= UpdateSocialNetwork;

            _soundVolume.onValueChanged.RemoveAllListeners();
            _musicVolume.onValueChanged.RemoveAllListeners();
        }

        public void Close()
        {
            _gui.Hide(gameObject,false);
        }

        /// <summary>
        /// Example: with the slider at -40, the mixer and PlayerPrefs get -100 and MasterAudio gets
        /// a normalized 0. With the slider at -10, they get -10 and 0.75. Mathf.Approximately
        /// catches the bottom stop despite float rounding.
        /// </summary>
        public void SetSoundVolume(float volume)
        {
            float _volume = Mathf.Approximately(volume, minVolume) ? muteVolume : volume;
            _audioMixer.SetFloat(SoundsKey, _volume);
            PlayerPrefs.SetFloat(SoundsKey, _volume);
            PlayerPrefs.SetFloat(SoundsKeyNormalized, _soundVolume.normalizedValue);
            MasterAudio.MasterVolumeLevel = _soundVolume.normalizedValue;
        }

        /// <summary>
        /// Uses the same mute mapping as SetSoundVolume, but updates only the mixer and the
        /// MusicKey preference.
        /// </summary>
        public void SetMusicVolume(float volume)
        {
            var _volume = Mathf.Approximately(volume, minVolume) ? muteVolume : volume;
            _audioMixer.SetFloat(MusicKey, _volume);
            PlayerPrefs.SetFloat(MusicKey, _volume);
        }

        public void OnClickChangeName()
        {
			_gui.Show<ChangeNameScreen>(GuiScreenType.Dialog, false);
        }

        public void ToggleNotifications()
        {
        }

        public void SendTestNotification()
        {
            _androidNotifications.SendNotification(1, "Title", "Description", 7000);
        }

        /// <summary>
        /// Both setters write only when en is true, so the event for the option being switched off
        /// doesn't overwrite the choice. Save then flushes PlayerPrefs to disk at once.
        /// </summary>
        public void SetButtons(bool en)
        {
            if (en)
            {
                PlayerPrefs.SetInt(InputKey, 0);
                PlayerPrefs.Save();
            }
        }
        public void SetJoystick(bool en)
        {
            if (en)
            {
                PlayerPrefs.SetInt(InputKey, 1);
                PlayerPrefs.Save();
            }
        }

        public void ToUClick()
        {
            Application.OpenURL("http://studio.example/terms-of-use/");
        }

        public void PPClick()
        {
            Application.OpenURL("http://studio.example/privacy-policy/");
        }

        /// <summary>
        /// Refused while the client config uses local state. Otherwise a confirmation screen
        /// appears, and confirming it sends a DeleteUser request.
        /// </summary>
        public void DeleteData()
        {
            var isOfflineMode = ContainerHolder.Container.Resolve<DraviBex.ClientConfig.Config>().UseLocalState;
            if (isOfflineMode)
            {
                MessageBoxDef msg = new MessageBoxDef();
                msg.Caption = "Offline mode";
                msg.Description = "Please disable offline mode in config";
                msg.ButtonALabel = "OK";
                msg.ButtonAAction = () => { };
                MessageBoxScreen.Show(msg);
            }
            else
            {
                var deleteMessage = _gui.Show<DeleteDataConfirmationScreen>(GuiScreenType.Overlay, false);
                deleteMessage.OnConfirm = () =>
                {
                    _requestQueue.SendRequest("DeleteUser", new S.Request
                    {
                        DeleteUserRequest = new S.DeleteUserRequest()
                    }, (r, d) =>
                    {
                        // The request callback wipes every PlayerPrefs entry, including saved
                        // volumes and the input choice, before showing the restart message.
                        PlayerPrefs.DeleteAll();
                        ShowRestartDialog();
                    }, null, null);
                };
            }
        }

        private void ShowRestartDialog()
        {
            GenericMessageBoxDef msg = new GenericMessageBoxDef();
            msg.Icon = "message_box_assert";
            msg.Caption = _localization.Get("attention");
            msg.Description = _localization.Get("please_restart");
            
            GenericMessageBoxScreen.Show(msg).SetAutoHide(false);
        }

        public void Awake()
        {           
            // Fills the [Dependency] fields; this has to happen before Start, which reads them.
            ContainerHolder.Container.BuildUp(this);
            // Maps caption keys to tab switches. It is filled before CreateControls and the first
            // ShowSettingsScreen call.
            _actions = new System.Collections.Generic.Dictionary<string, UnityEngine.Events.UnityAction>
            {
                { "settings_caption", ShowSettingsScreen },
                { "settings_language", ShowLanguageScreen },
                { "settings_promocode", ShowPromoCodesScreen }
            };
            CreateControls();
            ShowSettingsScreen();
        }

        /// <summary>
        /// Tabs are addressed by position (0 settings, 1 language, 2 promo codes), so tabs needs at
        /// least three entries.
        /// </summary>
        public void ShowSettingsScreen()
        {
            ShowTab(tabs[0]);
        }

        public void ShowLanguageScreen()
        {
            ShowTab(tabs[1]);
        }
        public void ShowPromoCodesScreen()
        {
            ShowTab(tabs[2]);
        }

        public void Play()
        {
            _levelInitializer.LoadLevel();
        }

        public void JoinFacebook()
        {
            Application.OpenURL("https://www.facebook.com/ExampleStudioGames");
        }

        public void JoinVK()
        {
            Application.OpenURL("https://vk.com/examplestudio");
        }

        //promo codes
        public void SendPromocode()
        {
            string promoCode = _promoCode.text;
            // Empty input sends nothing; any other text goes to the server exactly as typed,
            // without trimming.
            if (string.IsNullOrEmpty(promoCode))
            {
                return;
            }
            _requestQueue.SendRequest("Promo", new S.Request
            {
                UsePromo = new S.UsePromo
                {
                    Promo = promoCode
                }
            }, OnPromoCodeRequestComplete, null, null);
        }

        private void OnPromoCodeRequestComplete(S.Response response, S.DataCollection dataCollection)
        {
            // The result payload arrives MessagePack-encoded in dataCollection.Data. On Ok, the
            // promo function is applied through the shared logic module before the success
            // message. Each known code shows its own localized text, and any other value throws.
            var promoData = MessagePackSerializer.Deserialize<S.UsePromoResponse>(dataCollection.Data);
            switch (promoData.PromoResponseCode)
            {
                case S.PromoCodeResponseCode.LimitReached:
                    ShowPromoCodeResult("promocode_limit_reached");
                    break;
                case S.PromoCodeResponseCode.AlreadyUsed:
                    ShowPromoCodeResult("promocode_already_activated");
                    break;
                case S.PromoCodeResponseCode.Ok:
                    DraviBex.SharedLogicClient.SharedLogicCommand.PromoModule.UsePromo(promoData.PromoCode, promoData.Function, promoData.Parameter);
                    ShowPromoCodeResult("promocode_activated");
                    break;
                case S.PromoCodeResponseCode.WrongCode:
                    ShowPromoCodeResult("promocode_bad_code");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// result is a localization key, such as promocode_bad_code, shown under the localized
        /// attention caption with an OK button.
        /// </summary>
        private void ShowPromoCodeResult(string result)
        {
            GenericMessageBoxDef msg = new GenericMessageBoxDef();
            msg.Caption = _localization.Get("attention");
            msg.Description = _localization.Get(result);
            msg.ButtonALabel = _localization.Get("SystemOk");
            msg.ButtonAAction = () => { };
            msg.AutoHide = true;

            GenericMessageBoxScreen.Show(msg);
        }
    }
}
