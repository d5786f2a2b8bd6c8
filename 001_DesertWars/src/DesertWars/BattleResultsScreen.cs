/*
 * Shows the end-of-battle results: player info, experience gain, team scores, per-car kills,
 * collected badges and currency rewards, with a premium and non-premium layout. OnEnable fills the
 * labels from the results collector and the game modules. It then builds one DOTween sequence that
 * plays badges first, then rewards, then the premium button flash; OnDisable kills that sequence
 * and removes the button listeners OnEnable added. Buying premium while the screen is active
 * refreshes the premium layout a frame later, grants the premium bonus and replays the daily
 * real-currency limit animation. Close hands the screen back to the Gui and clears the collected
 * results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DraviBex;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using LocalizationData = DraviBex.Localization.LocalizationData;

namespace DesertWars
{
    public class BattleResultsScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private BattleResultsCollector _battleResultsCollector;
        [Dependency] private ScoreboardStateHolder _scoreboardStateHolder;

        [Dependency] private BattleResultsModule _battleResultsModule;
        [Dependency] private PremiumModule _premiumModule;
        [Dependency] private CarsModule _carsModule;
        [Dependency] private HonorPointsCalculator _honorPointsCalculator;
        [Dependency] private DesertWarsPurchaser _purchaser;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private SpritesDatabase _spritesDatabase;
        [Dependency] private AdsManager _ads;
        [Dependency] private ExperienceModule _experienceModule;
        [Dependency] private PlayerIdentity _playerIdentity;
        [Dependency] private GameStatisticsModule _stats;
        [Dependency] private DesertWarsConfig _config;
        [Dependency] private Dictionary<string, BadgeDef> _badgesDict;

        [Header("Player")]
        [SerializeField] private TextMeshProUGUI _playerName;
        [SerializeField] private TextMeshProUGUI _playerLvl;
        [SerializeField] private Image _leagueIcon;
        [SerializeField] private Image _playerPremiumCrown;

        [Header("Exp")]
        [SerializeField] private TextMeshProUGUI _expTxt;
        [SerializeField] private TextMeshProUGUI _earnedExpTxt;
        [SerializeField] private Image _lastExpSld;
        [SerializeField] private Image _earnedExpSld;

        [Header("No premium")]
        [SerializeField] private CanvasGroup _noPremiumGroup;
        [SerializeField] private TextMeshProUGUI _ingame;
        [SerializeField] private TextMeshProUGUI _chestMoney;
        [SerializeField] private TextMeshProUGUI _realMoney;
        [SerializeField] private Button _receiveButton;

        [Header("Premium")]
        [SerializeField] private CanvasGroup _premiumGroup;
        [SerializeField] private TextMeshProUGUI _ingamePremium;
        [SerializeField] private TextMeshProUGUI _chestMoneyPremium;
        [SerializeField] private TextMeshProUGUI _realPremium;
        [SerializeField] private GameObject _getPremiumButton;
        [SerializeField] private GameObject _realLimitContainer;
        [SerializeField] private TextMeshProUGUI _premiumLimitText;
        [SerializeField] private Image _premiumLimitSlider;
        [SerializeField] private Button _infoPremiumButton;

        [Header("Stuff to visualize active subscription")]
        [SerializeField] private Image _maskBG;
        [SerializeField] private Button _receiveWithPremiumButton;
        [SerializeField] private Button _backgroundClickButton;

        [Header("Captions")]
        [SerializeField] private GameObject _victory;
        [SerializeField] private GameObject _defeat;

        /// <summary>
        /// Built anew on each OnEnable and killed in OnDisable, so a hidden screen leaves no
        /// running reward animations.
        /// </summary>
        private Sequence _animationSequence;

        [Header("Settings")]
        [SerializeField] private float _transparentCanvasGroupAlpha;

        private CanvasScaler _parentCanvasScaler;
        private int _expAmount;

        [Header("Badges")]
        [SerializeField] private Button _badgeInfoButton;
        [SerializeField] private BadgeItem _badgePrefab;
        [SerializeField] private float _showBadgeInterval = 1.15f;
        [SerializeField] private ProgressBarWithSteps _pointsBar;
        [SerializeField] private RectTransform _playerTeamContainer;
        [SerializeField] private Ease _playerTeamContainerEase;
        [SerializeField] private Button _showTeamButton;
        [SerializeField] private Button _showPlayerButton;
        [SerializeField] private SquadPage _squadPage;

        [Header("TeamScore")]
        [SerializeField] private TextMeshProUGUI _matchTimeText;
        [SerializeField] private TextMeshProUGUI _playerTeamScore;
        [SerializeField] private TextMeshProUGUI _enemyTeamScore;
        [SerializeField] private ResultScoreItem[] _scores;
        [SerializeField] private Color _winScoreColor;
        [SerializeField] private Color _loseScoreColor;

        /// <summary>
        /// Pool of badge views cloned from _badgePrefab; it only grows, and every entry is hidden
        /// before each showing and re-used by index.
        /// </summary>
        private List<BadgeItem> _badgeItems = new List<BadgeItem>(10);

        [SerializeField] private float _rewardAnimationInterval = 0.25f;

        private StringBuilder _stringBuilder = new StringBuilder(128, 128);

        private void Awake()
        {
            // Injects the [Dependency] fields; this has to come before the subscription below,
            // which reads _premiumModule.
            ContainerHolder.Container.BuildUp(this);

            _premiumModule.OnBuyPremium.Subscribe(OnBuyPremium);

            // The prefab is only a template for Clone, so it stays hidden.
            _badgePrefab.gameObject.SetActiveFast(false);

            _showTeamButton.onClick.AddListener(ShowTeamPage);
            _showPlayerButton.onClick.AddListener(ShowPlayerPage);
            _badgeInfoButton.onClick.AddListener(ShowBadgeInfo);
        }

        [ContextMenu("PlayerPage")]
        private void ShowPlayerPage()
        {
            // Negates the current x, so each press mirrors the container to the other side; with x
            // = 500 the target is -500, and the next press returns it to 500.
            float currentX = _playerTeamContainer.anchoredPosition.x;
            // Stops a slide still in flight so two tweens don't fight over the position.
            _playerTeamContainer.DOKill();
            _playerTeamContainer.DOAnchorPosX(-currentX, 0.35f).SetEase(_playerTeamContainerEase);
        }

        [ContextMenu("TeamPage")]
        private void ShowTeamPage()
        {
            float currentX = _playerTeamContainer.anchoredPosition.x;
            _playerTeamContainer.DOKill();
            _playerTeamContainer.DOAnchorPosX(-currentX, 0.35f).SetEase(_playerTeamContainerEase);
        }


        private void OnDestroy()
        {
            _premiumModule.OnBuyPremium.Unsubscribe(OnBuyPremium);
        }

        private void Start()
        {
            _parentCanvasScaler = GetComponentInParent<CanvasScaler>();
            // On screens wider than 16:9 the scaler matches height instead of width; for 2340x1080
            // the ratio is about 2.17, above 1.78, so matchWidthOrHeight becomes 1.
            const float referenceRatio = 16f / 9f;
            float currentRatio = (float)Screen.width / Screen.height;
            bool condition = !Mathf.Approximately(referenceRatio, currentRatio) && currentRatio > referenceRatio;
            if (_parentCanvasScaler != null && condition)
            {
                _parentCanvasScaler.matchWidthOrHeight = 1f;
            }
        }

        private void OnEnable()
        {
            // On later showings Start has already run, so the scaler setting is applied again here.
            if (_parentCanvasScaler != null)
            {
                Start();
            }

            // Forced ads come only for players flagged for ads who have played at least the
            // configured number of matches.
            if (_playerIdentity.ShouldShowAds && _stats.GetTotalMatches() >= _config.MatchesUntilForcedAds)
            {
                _ads.ShowForcedAdOrIncrementCounter();
            }

            var battleResult = _battleResultsCollector.BattleResult;
            var playerCar = _carsModule.GetCarStateCloneByCarId(_carsModule.CarsInSquad[0]);

            _playerName.text = _playerIdentity.PlayerName;
            _playerLvl.text = _experienceModule.Level.ToString(CultureInfo.InvariantCulture);
            _leagueIcon.sprite = _honorPointsCalculator.GetLeagueIcon();

            var earnedRewards = _battleResultsCollector.BattleRewards;
            _ingame.text = earnedRewards.InGame.ToStringFast();
            _ingamePremium.text = earnedRewards.InGamePremium.ToStringFast();
            _realPremium.text = earnedRewards.Real.ToStringFast();
            _chestMoney.text = earnedRewards.ChestMoney.ToStringFast();
            _chestMoneyPremium.text = earnedRewards.ChestMoneyPremium.ToStringFast();

            bool premiumActive = _purchaser.IsAnySubscriptionActive();
            // Reports the premium in-game amount when a subscription is active and the regular
            // amount otherwise.
            GameStatistics.OnBattleRewardReceived(_stats.GetMatchesToday(),
                premiumActive ? earnedRewards.InGamePremium : earnedRewards.InGame,
                earnedRewards.ChestMoney,
                _stats.GetTotalSessions(),
                _stats.GetStartedMatches(),
                premiumActive);


            _victory.SetActiveFast(battleResult.Victory);
            _defeat.SetActiveFast(!battleResult.Victory);

            // These listeners are added on every enable; OnDisable removes them all so they don't
            // stack up on repeat showings.
            _receiveButton.onClick.AddListener(Close);
            _receiveWithPremiumButton.onClick.AddListener(Close);
            _backgroundClickButton.onClick.AddListener(OnOutsideClick);


            _squadPage.Initialize();
            // One kill count per squad car in squad order; a squad car missing from ResultsOnCar
            // throws here.
            var kills = _carsModule.CarsInSquad.Select(x => battleResult.ResultsOnCar[x].Destroyed).ToList();
            _squadPage.UpdateKills(kills);

            // Team scores and match time are only filled in for battles that actually started.
            if (battleResult.BattleStarted)
            {
                SetScores(battleResult.Victory);
            }

            ShowGainedExp();

            // The points bar restarts from zero because the badge tweens push it cumulatively from
            // there.
            _pointsBar.SliderValue = 0f;
            _animationSequence = DOTween.Sequence();

            AppendBadgesAnimation(_animationSequence, earnedRewards.CollectedBadges);
            AppendRewardsAnimation(_animationSequence, premiumActive);
            AppendPremiumButtonAnimation(_animationSequence);

            // Runs after the sequence is built, and only sets visibility and alpha, so it does not
            // change which tweens were queued.
            UpdatePremiumState();

            if (earnedRewards.Experience > 0)
                MasterAudio.PlaySound("CreditCalculation");
        }

        private void SetScores(bool victory)
        {
            _playerTeamScore.text = _battleResultsCollector.PlayerTeamScore.ToStringFast();
            _enemyTeamScore.text = _battleResultsCollector.EnemyTeamScore.ToStringFast();
            _playerTeamScore.color = victory ? _winScoreColor : _loseScoreColor;
            _enemyTeamScore.color = victory ? _loseScoreColor : _winScoreColor;

            var matchTime = _battleResultsCollector.MatchTime;
            // Only the minutes and seconds components are shown, each zero-padded, so 3 min 7 s
            // reads "03:07".
            _matchTimeText.text = string.Format("{0:00}:{1:00}", matchTime.Minutes, matchTime.Seconds);

            int index = 0;

            // A team's unused slots stay null (a survival's lone player).
            var teamPlayers = _scoreboardStateHolder.PlayerTeamStates.Concat(_scoreboardStateHolder.EnemyTeamStates).Where(state => state != null);
            // States fill _scores in order, player team first, then enemies, so _scores needs at
            // least as many entries as there are non-null states, and every state's UnitId must be
            // a key in PlayersResult.
            foreach (var state in teamPlayers)
            {
                PlayerResult result = _battleResultsCollector.PlayersResult[state.UnitId];
                _scores[index++].ApplyPlayerResult(result);
            }
        }

        private void AppendPremiumButtonAnimation(Sequence seq)
        {
            // The flash is queued last, only for players without a subscription, so it plays after
            // all reward counters finish.
            if (!_purchaser.IsAnySubscriptionActive())
            {
                seq.AppendCallback(() =>
                {
                    _getPremiumButton.GetComponent<Animator>().Play("Flash");
                });
            }
        }

        private void AppendRewardsAnimation(Sequence seq, bool isPremium)
        {
            int chestMoney = _battleResultsCollector.BattleRewards.ChestMoney;
            // Append starts a new step in the sequence, while the Join below runs in parallel with
            // it, so each regular/premium pair counts up together: chest money first, then in-game
            // money.
            seq.Append(ShowRunningPoints(_chestMoney, 0, chestMoney, _rewardAnimationInterval));


            int chestMoneyPremium = _battleResultsCollector.BattleRewards.ChestMoneyPremium;
            seq.Join(ShowRunningPoints(_chestMoneyPremium, 0, chestMoneyPremium, _rewardAnimationInterval));

            int ingame = _battleResultsCollector.BattleRewards.InGame;
            seq.Append(ShowRunningPoints(_ingame, 0, ingame, _rewardAnimationInterval));
            int ingamePremium = _battleResultsCollector.BattleRewards.InGamePremium;
            seq.Join(ShowRunningPoints(_ingamePremium, 0, ingamePremium, _rewardAnimationInterval));

            // The non-premium real-money label always reads zero; earned real money is only
            // counted on the premium label.
            _realMoney.text = "0";

            int real = _battleResultsCollector.BattleRewards.Real;
            if (real > 0)
            {
                seq.Append(ShowRunningPoints(_realPremium, 0, real, _rewardAnimationInterval));
                if (isPremium)
                    seq.Join(PremiumRealLimitAnimation(real));
            }
            else
            {
                // With no real reward there is nothing to animate, so the remaining daily limit is
                // shown statically; remaining 30 of a maximum 100 gives a 0.3 fill.
                _premiumLimitSlider.fillAmount =
                    (float)_battleResultsModule.RemainingRealReward / _battleResultsModule.MaxDailyRealReward;
                _premiumLimitText.text = _battleResultsModule.RemainingRealReward.ToStringFast();
            }
        }

        private Sequence PremiumRealLimitAnimation(int premiumReal)
        {
            var premiumSeq = DOTween.Sequence();
            // The label counts down from remaining plus this battle's real reward to the remaining
            // value; with 40 remaining and 10 earned it runs 50 to 40.
            int limit = _battleResultsModule.RemainingRealReward + premiumReal;
            float targetFill = (float)limit / _battleResultsModule.MaxDailyRealReward;
            float initialFill = (float)_battleResultsModule.RemainingRealReward /
                                _battleResultsModule.MaxDailyRealReward;

            // targetFill is passed first, so the slider is set at once to (remaining + earned) /
            // max and then tweened to remaining / max; in the 40/10 case, with a maximum of 100,
            // from 0.5 to 0.4.
            premiumSeq.Join(PushFillAmount(_premiumLimitSlider, targetFill, initialFill, _rewardAnimationInterval));
            premiumSeq.Join(ShowRunningPoints(_premiumLimitText, limit, _battleResultsModule.RemainingRealReward,
                _rewardAnimationInterval));

            // The cap warning only appears when this battle hit the cap and the module still
            // allows the dialog; after it is shown, SetLimitDialogShown is sent to the shared
            // logic.
            if (_battleResultsCollector.BattleRewards.IsRealCapped && _battleResultsModule.ShowLimitDialog)
            {
                premiumSeq.OnComplete(() =>
                {
                    var messageBoxDef = new GenericMessageBoxDef();
                    messageBoxDef.Icon = "message_box_assert";
                    messageBoxDef.Caption = _localizationData.Get("attention");
                    messageBoxDef.Description = _localizationData.Get("max_hard_prem");
                    messageBoxDef.ButtonALabel = _localizationData.Get("common_ok");
                    messageBoxDef.ButtonAAction = () => { };
                    GenericMessageBoxScreen.Show(messageBoxDef);

                    SharedLogicCommand.BattleResultsModule.SetLimitDialogShown();
                });
            }


            return premiumSeq;
        }

        private Tween PushFillAmount(Image image, float initial, float target, float duration)
        {
            // The fill is set right away, so the bar shows its start value before the sequence
            // reaches this tween.
            image.fillAmount = initial;
            return DOTween.To(() => image.fillAmount, x => image.fillAmount = x, target, duration);
        }

        private Tween ShowRunningPoints(TMP_Text text, int startValue, int targetValue, float duration)
        {
            // Writing the start value now keeps the label from showing stale text while earlier
            // steps of the sequence play.
            text.text = startValue.ToStringFast();

            // The getter returns the captured start value, and each tweened integer is written
            // straight to the label, easing out quadratically.
            return DOTween.To(() => startValue, x => text.text = x.ToStringFast(), targetValue, duration)
                .SetEase(Ease.OutQuad);
        }

        private void AppendBadgesAnimation(Sequence seq, Dictionary<string, int> collectedBadges)
        {
            // Clears views left over from an earlier showing before re-using them.
            _badgeItems.ForEach(x => x.gameObject.SetActiveFast(false));
            int index = 0;
            int currentBadgePoints = 0;
            foreach (var pair in collectedBadges)
            {
                if (_badgeItems.Count <= index)
                {
                    _badgeItems.Add(_badgePrefab.Clone());
                }

                var item = _badgeItems[index];
                var previousPoints = currentBadgePoints;
                // A badge collected several times is worth its defined points times the count: 10
                // points collected 3 times adds 30. Every collected key must exist in _badgesDict.
                var badgePoints = _badgesDict[pair.Key].Points * pair.Value;
                currentBadgePoints += badgePoints;
                SetBadge(item, _badgesDict[pair.Key].Icon, pair.Value, badgePoints);

                // Each badge appears, the bar blinks its last step if full, and then the bar fills
                // from the previous running total to the new one, one badge after another.
                seq.AppendCallback(() => { item.gameObject.SetActive(true); });
                seq.AppendCallback(() => { _pointsBar.BlinkLastStepIfMaxReached(); });
                seq.Append(PushPoints(previousPoints, currentBadgePoints, _showBadgeInterval));

                index++;
            }
        }

        private void SetBadge(BadgeItem item, string iconType, int count, int pointsTotal)
        {
            // Both the background sprite and the count passed to the view are limited to 1..5; a
            // count of 7 shows as 5 and uses "event_bg_5".
            count = Mathf.Clamp(count, 1, 5);
            Sprite badge = _spritesDatabase.GetSprite("event_bg_" + count);
            Sprite preview = _spritesDatabase.GetSprite(iconType);
            item.ApplyBadge(preview, badge, count, pointsTotal);
        }

        private void ShowBadgeInfo()
        {
            BadgesHintPopup popup = _gui.Show<BadgesHintPopup>(GuiScreenType.Tooltip, false);
            var badges = _battleResultsCollector.BattleRewards.CollectedBadges;
            popup.ShowBadges(badges);
        }

        private Tween PushPoints(int startPoints, int targetPoints, float duration)
        {
            // Drives the shared points bar toward the running total given by PushPoints' caller.
            return DOTween
                .To(() => _pointsBar.SliderValue + startPoints, x => _pointsBar.SliderValue = x, targetPoints,
                    duration).SetEase(Ease.OutQuad);
        }

        private int ExpAmount
        {
            get { return _expAmount; }
            set
            {
                // The setter also updates the label, so tweening ExpAmount animates the displayed
                // number.
                _expAmount = value;
                _earnedExpTxt.text = value.ToStringFast();
            }
        }

        [ContextMenu("ShowGainedExp")]
        public void ShowGainedExp()
        {
            StringCache.builder.Length = 0;

            var earnedExp = _battleResultsCollector.BattleRewards.Experience;
            // The counter starts at the experience held before this battle and climbs to the
            // current amount.
            ExpAmount = _experienceModule.Exp - earnedExp;
            StringCache.builder.ConcatFormat("/{0}", _experienceModule.NextLevelExp);
            _expTxt.SetText(StringCache.builder);

            // Fills are fractions of the experience needed for the next level; with 120 of 1000
            // and 10 earned, start is 0.11 and target 0.12, raised to 0.17 by the minimum below.
            float startFill = (float)(_experienceModule.Exp - earnedExp) / _experienceModule.NextLevelExp;
            float targetFill = (float)_experienceModule.Exp / _experienceModule.NextLevelExp;

            // guarantee that animation for exp will last at least 5 percent of level exp
            if (earnedExp != 0 && (targetFill - startFill) < 0.05)
            {
                targetFill += 0.05f;
            }

            _lastExpSld.fillAmount = startFill;
            _earnedExpSld.fillAmount = startFill;

            var sequence = DOTween.Sequence();
            // The bar fill and the numeric counter both start after a 2-second delay and run for 1
            // second in parallel, since the counter is inserted at time 0.
            sequence
                .Append(
                    DOTween.To(() => _earnedExpSld.fillAmount, x => _earnedExpSld.fillAmount = x, targetFill, 1f)
                        .SetDelay(2));
            sequence.Insert(
                0,
                DOTween.To(() => ExpAmount, (x) => ExpAmount = x, _experienceModule.Exp, 1f).SetDelay(2));
            sequence.Play();
        }

        private void OnDisable()
        {
            _receiveButton.onClick.RemoveAllListeners();
            _receiveWithPremiumButton.onClick.RemoveAllListeners();
            _backgroundClickButton.onClick.RemoveAllListeners();

            // Cancels a pending DelayedPremiumBonus so it can't run against a hidden screen.
            StopAllCoroutines();

            _animationSequence.Kill();
        }

        private void OnBuyPremium()
        {
            // A purchase made while the results screen is hidden grants no bonus here.
            if (!gameObject.activeSelf)
            {
                return;
            }

            StartCoroutine(DelayedPremiumBonus());
        }

        private IEnumerator DelayedPremiumBonus()
        {
            // Waits one frame before refreshing the layout and granting the bonus.
            yield return null;
            UpdatePremiumState();
            SharedLogicCommand.BattleResultsModule.GivePremiumAccountBonus(_battleResultsCollector.BattleResult,
                _purchaser.IsAnySubscriptionActive());
            // Replays the limit animation for this battle's real reward after a 2-second delay,
            // outside _animationSequence.
            PremiumRealLimitAnimation(_battleResultsCollector.BattleRewards.Real).SetDelay(2).Play();
        }

        private void UpdatePremiumState()
        {
            bool hasPremium = _purchaser.IsAnySubscriptionActive();
            _playerPremiumCrown.enabled = hasPremium;
            _getPremiumButton.SetActiveFast(!hasPremium);
            _receiveButton.gameObject.SetActiveFast(!hasPremium);
            _receiveWithPremiumButton.gameObject.SetActiveFast(hasPremium);
            // Without premium, the premium group stays visible but dimmed, while the regular group
            // is fully shown; with premium, the regular group is hidden by alpha.
            _premiumGroup.alpha = hasPremium ? 1f : _transparentCanvasGroupAlpha;
            _noPremiumGroup.alpha = hasPremium ? 0 : 1;
            _infoPremiumButton.gameObject.SetActive(hasPremium);
            _realLimitContainer.SetActiveFast(hasPremium);
        }

        public void BuyPremium()
        {
            _gui.Show<PremiumScreen>(GuiScreenType.Dialog, false);
        }

        private void OnOutsideClick()
        {
            GameStatistics.OnOutsideClick(GetType().Name);
        }

        public void Close()
        {
            _gui.Close(gameObject);
            _battleResultsCollector.CleanupResults();

            // Puts the canvas scaler back to matching width, undoing the wide-screen setting made
            // in Start.
            _parentCanvasScaler.matchWidthOrHeight = 0;
        }

        private void WatchAds()
        {
            Close();
        }
    }
}
