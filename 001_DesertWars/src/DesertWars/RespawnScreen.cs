/*
 * Drives the between-lives overlay of a match: a timed progress bar, a status text, the respawn
 * car list and the paid or buyback respawn buttons. UpdateState picks a phase and calls Setup,
 * which stamps an unscaled start time and runs Countdown through the shared UpdateProvider rather
 * than this component. The countdown ends either when Countdown fills the bar or when the player
 * presses a respawn button and RespawnNow runs. Both paths invoke the stored completion callback,
 * show the HUD, clear its Respawning flag and hide this screen. Disabling the screen stops the
 * countdown and returns the status bar to its default position.
 */
using System;
using System.Collections;
using DG.Tweening;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using DraviBex.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace DesertWars
{
    public class RespawnScreen : MonoBehaviour
    {
        [Dependency] private UpdateProvider _updateProvider;
        [Dependency] private Gui _gui;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private LocalizationData _loc;
        [Dependency] private TutorialModule _tutorialModule;
        [Dependency] private CarsModule _carsModule;
        [Dependency] private GameStatisticsModule _gameStatisticsModule;
        [Dependency] private BattleResultsCollector _battleResultsCollector;

        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _progressbar;
        [SerializeField] private GameObject _progressBar;
        [SerializeField] private GameObject _paidRespawnButton;
        [SerializeField] private TextMeshProUGUI _respawnButtonText;
        [SerializeField] private RectTransform _respawnStatusContainer;
        [SerializeField] private AxisTouchButton _watchButtonRight;
        [SerializeField] private RespawnCarsComponent _respawnCarsComponent;

        private RespawnState _respawnState;

        /// <summary>
        /// Seconds a full countdown takes; Setup overwrites it on every call.
        /// </summary>
        private float _duration = 5f;

        /// <summary>
        /// Hard currency needed for the paid button; the button label shows the same amount as a
        /// literal 1.
        /// </summary>
        private const int RespawnCost = 1;

        private Sequence _bigTextTween;
        private float _startTimestamp;

        /// <summary>
        /// Text key shown by RespawnNow; Setup and the MatchStarted phase replace it.
        /// </summary>
        private string _lastSecondMessage = "Getready";
        /// <summary>
        /// Starts as a no-op so Countdown and RespawnNow can invoke it before any Setup.
        /// </summary>
        private Action _onComplete = () => { };

        /// <summary>
        /// Anchored position of the status container while respawning; otherwise it sits at zero.
        /// </summary>
        private Vector3 _respPos = new Vector3(0f, -250f, 0f);

        private HUD _hud;

        public enum RespawnState
        {
            WaitingForOpponents,
            MatchStarted,
            StatePrepareToStart,
            Respawning
        }

        private IEnumerator _respawnNowCoroutine;
        private IEnumerator _countdownCoroutine;
        private IEnumerator _startCoroutine;

        int waitingForOpponentsTimer = 0;
        public void DecreaseWaitingTimer(int decreaseSeconds)
        {
            waitingForOpponentsTimer -= decreaseSeconds;
        }

        private void Awake()
        {
            // Fills the [Dependency] fields; every later step relies on _loc and the other modules
            // being set.
            ContainerHolder.Container.BuildUp(this);
            if (GameModePicker.instance != null)
            {
                // The game mode may be absent, so the subscription is skipped when no picker
                // exists; OnDestroy removes it under the same check.
                GameModePicker.instance.GameModeObject.GameEnded += OnGameEnded;
            }
            _paidRespawnButton.SetActive(false);
            _respawnButtonText.text = _loc.Get("RespawnNow") + "  1 <sprite name=money_hard>";
            _bigTextTween = DOTween.Sequence();

            _respawnStatusContainer.transform.localPosition = Vector3.zero;
            _watchButtonRight.OnPress.AddListener(ResetWatch);
            ShowWatchButtons(false);
        }
        private void OnEnable()
        {
            // The status container stays hidden until a Respawning state with a running timer and
            // lives left turns it back on.
            _respawnStatusContainer.gameObject.SetActive(false);
        }
        public void ResetWatch()
        {
            CarScript.Player.needReset = true;
        }
        private void OnDisable()
        {
            KillCountdown();
            MoveRespawnStatusBar(false);
        }

        private void OnDestroy()
        {
            _watchButtonRight.OnPress.RemoveListener(ResetWatch);
            // The countdown coroutine runs on _updateProvider, so it outlives this object unless
            // stopped explicitly here.
            if (_countdownCoroutine != null && _updateProvider != null)
            {
                _updateProvider.StopCoroutine(_countdownCoroutine);
            }
            if (GameModePicker.instance != null)
            {
                GameModePicker.instance.GameModeObject.GameEnded -= OnGameEnded;
            }
        }

        private void OnGameEnded()
        {
            ActivatePaidButton(false);
        }

        /// <summary>
        /// duration feeds the countdown; lives picks the Respawning layout: lives &gt;= 0 shows the
        /// car list, lives &lt;= 0 counts as the last life (buyback price and watch button), and
        /// lives &gt; 0 shows the status container only when duration &gt; 0. warmupDuration is not
        /// read.
        /// </summary>
        public void UpdateState(RespawnState state, float duration = 0f, int warmupDuration = 0, int lives = 0)
        {
            _respawnState = state;

            if (_respawnState == RespawnState.WaitingForOpponents)
            {
                // Passes true for showStatisticsScreen, so the HUD's Respawning flag is left
                // untouched while waiting for players.
                Setup(_loc.Get("WaitingForPlayers"), _loc.Get("Getready"), duration, () => { }, true, false);
            }
            else if (_respawnState == RespawnState.MatchStarted)
            {
                // No countdown is started here; only the message that RespawnNow will later show
                // changes.
                _lastSecondMessage = _loc.Get("TDM_frags_to_win");
                ShowCars(false);
            }
            else if (_respawnState == RespawnState.StatePrepareToStart)
            {
                Setup(_loc.Get("Getready"), _loc.Get("Getready"), duration, () => { }, false, false);
                MoveRespawnStatusBar(false);
                ShowCars(true);
            }
            else if (_respawnState == RespawnState.Respawning)
            {
                // On completion the game mode respawns the player; this runs from both Countdown
                // and RespawnNow.
                Setup(_loc.Get("Respawning"), _loc.Get("Getready"), duration, () => { GameModePicker.instance.GameModeObject.OnPlayerRespawn(); }, false, true);
                MoveRespawnStatusBar(true);
                ShowCars(lives >= 0);
                SetBuybackPrice(lives <= 0);
                ShowWatchButtons(lives <= 0);
                if (!_tutorialModule.BattleTutorialCompleted)
                {
                    _respawnCarsComponent.AddTutorialSteps();
                }
                if (duration > 0f)
                {
                    _respawnStatusContainer.gameObject.SetActive(lives > 0);
                }
            }
        }

        /// <summary>
        /// A new countdown stops the previous one before replacing the stored handle.
        /// </summary>
        public void Setup(string processMessage, string lastSecondMessage, float duration, Action onComplete)
        {
            _startTimestamp = Time.unscaledTime;
            _text.text = processMessage;
            _duration = duration;
            _lastSecondMessage = lastSecondMessage;
            _onComplete = onComplete;
            _progressbar.fillAmount = 0f;
            KillCountdown();
            _countdownCoroutine = Countdown();
            _updateProvider.StartCoroutine(_countdownCoroutine);
        }

        public void MoveRespawnStatusBar(bool onRespawn = false)
        {
            _respawnStatusContainer.anchoredPosition = !onRespawn ? Vector3.zero : _respPos;
        }
        /// <summary>
        /// Layers UI on the basic Setup: shows or hides the bar, enables the paid button only when
        /// Real &gt;= 1, and caches the HUD that Countdown and RespawnNow later reset.
        /// </summary>
        public void Setup(string processMessage, string lastSecondMessage, float duration, Action onComplete, bool showStatisticsScreen = false, bool showPogressBar = true)
        {
            Setup(processMessage, lastSecondMessage, duration, onComplete);
            _progressBar.SetActive(showPogressBar);
            _paidRespawnButton.GetComponent<Button>().interactable = _moneyModule.Real >= RespawnCost;
            _hud = _gui.Get<HUD>();
            if (!showStatisticsScreen)
            {
                _hud.Respawning = true;
            }
        }

        /// <summary>
        /// Punches the label to 1.5x scale in 0.05 s and back to 1x in 0.2 s, only when the text
        /// actually changes; the old sequence is killed first so two animations never stack.
        /// </summary>
        private void ChangeWithTween(Sequence sequence, TextMeshProUGUI label, string text, float delay = 0f)
        {
            if (label.text != text)
            {
                label.text = text;

                if (sequence != null)
                {
                    sequence.Kill();
                }

                sequence = DOTween.Sequence();
                sequence.SetDelay(delay);
                sequence.Append(label.transform.DOScale(1.5f, 0.05f));
                sequence.Append(label.transform.DOScale(1f, 0.2f));
                sequence.Play();
            }
        }
        
        /// <summary>
        /// On the last life the respawn happens only if the purchase succeeds; with lives left the
        /// respawn is free.
        /// </summary>
        public void OnPaidRespawnClick()
        {
            if (_isLastLive)
            {
                if (SharedLogicCommand.MoneyModule.TryToSpend(string.Empty, MoneyModule.PurchaseType.RESPAWN, 0,_respawnCarsComponent.BuybackPrice))
                {
                    // Records the buyback for the battle results, and marks the free buyback as
                    // spent the first time one is used.
                    _battleResultsCollector.SetCarBuyBackUsed();
                    if (!_tutorialModule.FreeBuyBackUsed)
                    {
                        SharedLogicCommand.TutorialModule.SetFreeBuyBackUsed();
                    }
                    RespawnNow();
                }
            }
            else
            {
                RespawnNow();
            }
        }
        
        /// <summary>
        /// Without a game mode nothing changes; before the match starts the button stays hidden
        /// whatever isActive is.
        /// </summary>
        private void ActivatePaidButton(bool isActive)
        {
            if (GameModePicker.instance == null)
            {
                return;
            }
            _paidRespawnButton.SetActive(GameModePicker.instance.GameModeObject.MatchStarted ? isActive : false);

            if (isActive)
            {
                // Label and interactability both follow the balance: below 1 hard currency the
                // button is greyed out and reads as not enough.
                bool e = _moneyModule.Real >= RespawnCost;

                _paidRespawnButton.GetComponent<Button>().interactable = e;

                if (!e)
                {
                    _respawnButtonText.text = _loc.Get("NotEnough") + " <sprite name=money_hard>";
                }
                else
                {
                    _respawnButtonText.text = _loc.Get("RespawnNow") + "  1 <sprite name=money_hard>";
                }
            }
        }

        /// <summary>
        /// Ends the respawn early, doing the same hand-off as a finished Countdown, plus resetting
        /// the player's timer and health bar and reporting the chosen car.
        /// </summary>
        public void RespawnNow()
        {
            _text.text = _loc.Get(_lastSecondMessage);
            ActivatePaidButton(false);
            _onComplete.Invoke();
            _gui.Show<HUD>();
            if (_hud != null)
            {
                _hud.Respawning = false;
            }
            CarScript.Player.ResetRespawnTimer();
            CarScript.Player.EnableHealthbarGroup(true);
            // Stops coroutines owned by this component only; the countdown runs on _updateProvider
            // and is stopped by OnDisable when the screen is hidden next.
            StopAllCoroutines();

            _gui.Hide(gameObject);
            // Whole seconds since the match started, measured in UTC; for example 95.8 s becomes
            // 95.
            var matchTime = (int)(DateTime.UtcNow - GameModePicker.GameModeController.MatchStartTime).TotalSeconds;
            // The car's slot index is reported one-based.
            GameStatistics.OnCarSelected(CarScript.Player.CurrentCarId,
            CarScript.Player.WeaponController.WeaponDef.Id,
            SceneManagerHelper.ActiveSceneName,
            CarScript.Player._upgradeDef.Level,
            CarScript.Player.WeaponController.WeaponUpgradeDef.Level,
            _gameStatisticsModule.GetTotalSessions(), matchTime, _gameStatisticsModule.GetStartedMatches(), _carsModule.GetSlotIndex(CarScript.Player.CurrentCarId) + 1);
        }

        private IEnumerator Countdown()
        {
            // Each frame fills the bar with elapsed / duration, clamped to 0..1. With duration 5
            // and 2 s elapsed the fill is 0.4; the loop ends once the fill reaches 1. Unscaled
            // time keeps it running while the game is paused or slowed.
            while(!Mathf.Approximately(_progressbar.fillAmount, 1f))
            {
                var elapsed = Time.unscaledTime - _startTimestamp;
                if (_progressbar == null) { yield break; }
                _progressbar.fillAmount = Mathf.Clamp01(elapsed / _duration);
                yield return null;
            }

            ActivatePaidButton(false);
            _respawnCarsComponent.gameObject.SetActive(false);

            KillCountdown();
            _onComplete.Invoke();
            _gui.Show<HUD>();
            _gui.Hide(gameObject);
            if(_hud != null)
            {
                _hud.Respawning = false;
            }
        }

        public void Close()
        {
            if (_countdownCoroutine != null)
            {
                _updateProvider.StopCoroutine(_countdownCoroutine);
            }

            // Unlike Countdown and RespawnNow, closing does not invoke the completion callback or
            // show the HUD.
            _gui.Hide(gameObject);
        }
        private void KillCountdown()
        {
            if (_countdownCoroutine != null)
            {
                _updateProvider.StopCoroutine(_countdownCoroutine);
            }
        }

        private void ShowCars(bool show)
        {
            _respawnCarsComponent.gameObject.SetActive(show);
        }

        private bool _isLastLive;
        /// <summary>
        /// Stores the last-life flag that OnPaidRespawnClick reads, and forwards it so the car list
        /// can show or hide prices.
        /// </summary>
        private void SetBuybackPrice(bool isLastLive)
        {
            _isLastLive = isLastLive;
            _respawnCarsComponent.UpdatePrice(isLastLive);
        }
        private void ShowWatchButtons(bool isShown)
        {
            _watchButtonRight.gameObject.SetActive(isShown);
        }
    }
}
