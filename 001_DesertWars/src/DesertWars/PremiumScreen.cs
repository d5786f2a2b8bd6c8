/*
 * Premium subscription screen. Once the purchaser reports it is initialized, it fills _container
 * with one PremiumShopItem per premium pack definition. Each frame it shows the remaining premium
 * time and a draining fill image. It subscribes to the premium module's buy event in Awake and
 * unsubscribes in OnDestroy. A purchase shows a congratulation message box one frame later and
 * then hides the screen.
 */
using DarkTonic.MasterAudio;
using MessageBox;
using DraviBex;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using DraviBex.Utils;
using UnityDI;
using System;
using System.Collections;
using DraviBex.ServerClientUtils;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {

    public class PremiumScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private Definitions _definitions;
        [Dependency] private PremiumModule _premiumModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private PlayerIdentity _playerIdentity;
        [Dependency] private DesertWarsPurchaser _purchaser;

        [SerializeField] private RectTransform _container;
        [SerializeField] private PremiumShopItem _premiumScreenItemPrefab;
        [SerializeField] private RectTransform _activatedContainer;
        [SerializeField] private TMPro.TextMeshProUGUI _remainTime;
        [SerializeField] private Image _image;
        [SerializeField] private GameObject _noAdsTxt;
        [SerializeField] private RectTransform _perksBackground;
        [SerializeField] GameObject _blocker;


        private void Awake()
        {
            UnityDI.ContainerHolder.Container.BuildUp(this);

            _premiumModule.OnBuyPremium.Subscribe(DelayedUpdateMode);
            // Collected before DoStart creates the pack items, so only buttons already under the
            // screen, including inactive ones, get the click sound.
            Button[] buttons = GetComponentsInChildren<Button>(true);
            foreach (Button button in buttons)
            {
                button.onClick.AddListener(() => { MasterAudio.PlaySound("UiClick"); });
            }

            _noAdsTxt.SetActive(true);
            // Sets sizeDelta to the current rect width and a height of 450. The Vector3 is
            // converted to a Vector2 and its z is dropped.
            _perksBackground.sizeDelta = new Vector3(_perksBackground.rect.width, 450);
            StartCoroutine(DoStart());
        }

        private IEnumerator DoStart()
        {
            // Polled once per frame. The blocker covers the screen until the purchaser is
            // initialized.
            while (!_purchaser.IsInitialized()) {
                _blocker.SetActiveFast(true);
                yield return null;
            }

            for (int i = 0; i < _definitions.PremiumPackDefs.Count; i++)
            {
                // Ids containing "test" are skipped, but i still counts them. The best-offer mark
                // therefore goes to definition 1 of the full list, and no item is marked if that
                // definition is a test pack.
                if (_definitions.PremiumPackDefs[i].Id.Contains("test")) {
                    continue;
                }

                PremiumShopItem newItem = Instantiate(_premiumScreenItemPrefab, _container, false);
                newItem.Def = _definitions.PremiumPackDefs[i];
                if(i == 1) {
                    newItem.SetAsBestOffer();
                }
            }
            // The template object is hidden once its clones exist.
            _premiumScreenItemPrefab.gameObject.SetActive(false);
            _blocker.SetActiveFast(false);

        }

        void OnDestroy()
        {
            _premiumModule.OnBuyPremium.Unsubscribe(DelayedUpdateMode);
        }

        private void DelayedUpdateMode() {
            StartCoroutine(DelayedUpdateModeCoroutine());
        }

        /// <summary>
        /// Defers UpdateMode by one frame, using a coroutine on this screen.
        /// </summary>
        private IEnumerator DelayedUpdateModeCoroutine() {
            yield return null;
            UpdateMode();
        }

        public void Update()
        {
            TimeSpan remainTime = _premiumModule.TimeToFinish(_sharedTime.Now);
            // With days left, the day format also gets a declined day word. For example, 2 days 3
            // h passes 2, the word for 2, then hours, minutes and seconds. Otherwise only hours,
            // minutes and seconds are passed.
            bool daysLeft = remainTime.Days > 0;
            if (daysLeft) {
                _remainTime.text = string.Format(_localizationData.Get("premium_timer_days"),
                                                 remainTime.Days,
                                                 Declension.GetDeclension(remainTime.Days,
                                                                          _localizationData.Get("day_nominativ"),
                                                                          _localizationData.Get("day_genetiv"),
                                                                          _localizationData.Get("day_plural")),
                                                 remainTime.Hours,
                                                 remainTime.Minutes,
                                                 remainTime.Seconds);
            } else {
                _remainTime.text = string.Format(_localizationData.Get("premium_timer"), remainTime.Hours,
                                                 remainTime.Minutes,
                                                 remainTime.Seconds);
            }
            // The fill drains as premium runs. Progress 0.25 gives a fill of 0.75.
            _image.fillAmount = 1 - _premiumModule.NormalizedProgress(_sharedTime.Now);
        }

        public void Close()
        {
            _gui.Hide(gameObject, false);
        }

        private void UpdateMode()
        {
            Debug.Log("UpdateMode");
            GenericMessageBoxDef msgBoxDef = new GenericMessageBoxDef();
            msgBoxDef.Icon = "icon_premium_crown";
            msgBoxDef.Caption = _localizationData.Get("Congratulations");
            msgBoxDef.Description = _localizationData.Get("premium_activated");
            msgBoxDef.ButtonALabel = _localizationData.Get("common_ok");
            msgBoxDef.ButtonAAction = () => { };
            GenericMessageBoxScreen.Show(msgBoxDef);
            // The screen hides itself right after the message box is shown.
            Close();
        }
    }
}
