/*
 * Renders one achievement entry. ApplyDefinition takes an achievement level definition and reads
 * the player's state for that achievement type from the achievement module. From these it fills in
 * the points, the level, the description, the grade-tinted icon, the progress text and slider, and
 * the reward preview. Later progress events from the module re-run UpdateProgress when the type
 * matches, which recalculates progress and switches between the claim button and the progress
 * text. The claim button sends a claim command for the current Definition type and opens a reward
 * popup with the chest rewards it returns.
 */
using System.Collections.Generic;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DesertWars;

namespace DesertWars
{
    public class AchievementPageItem : MonoBehaviour
    {
        [Dependency]
        private AchievementModule _achievementModule;
        
        [Dependency]
        private LocalizationData _localizationData;
        
        [Dependency]
        private Definitions _definitions;
        
        [Dependency]
        private Gui _gui;
        
        [Dependency]
        private global::Rarity _rarity;

        [SerializeField]
        private GameObject _completedContainer;
        
        [SerializeField] 
        private TextMeshProUGUI _completedLabel;
        
        [SerializeField]
        private GameObject _inProgressContainer;
        
        [SerializeField]
        private TextMeshProUGUI _description;
        
        [SerializeField] 
        private TextMeshProUGUI _progress;

        [SerializeField] 
        private TextMeshProUGUI _overallPointsValue;

        [SerializeField] 
        private TextMeshProUGUI _revenueButtonText;
        
        [SerializeField]
        private Button _getRevenueButton;
        
        [SerializeField]
        private Image _mainIcon;
        
        [SerializeField]
        private Image _mainIconBackground;
        
        [SerializeField]
        private TextMeshProUGUI _levelText;
        
        [SerializeField]
        private Image _slider;

        [Space, SerializeField]
        private RewardItem _rewardItem;

        [Header("Colors"), SerializeField]
        private Color _bronze;
        
        [SerializeField]
        private Color _silver;
        
        [SerializeField]
        private Color _gold;

        [SerializeField]
        private Color _bronzeBack;

        [SerializeField]
        private Color _silverBack;

        [SerializeField]
        private Color _goldBack;

        [SerializeField]
        private Color _rewardTextColorRegular;
        
        [SerializeField]
        private Color _rewardTextolorCompleted;

        [SerializeField]
        private Color _transparent;

        private ChestsRewardDef _reward;

        public global::AchievementDef Definition { get; private set; }

        public bool Completed { get; private set; }
        public bool RewardAvailable { get; private set; }

        void Awake()
        {
            // The container fills the [Dependency] fields here, before Start runs, so that Start
            // can subscribe to the module and read localization.
            UnityDI.ContainerHolder.Container.BuildUp(this);
        }

        void Start()
        {
            _achievementModule.OnProgressUpdated.Subscribe(OnProgressUpdated);
            // The lambda reads Definition when the button is clicked, not when it is subscribed,
            // so a click claims whichever definition was applied last.
            _getRevenueButton.onClick.AddListener(() => { ClaimRevenue(Definition.Type); });
            _completedLabel.text = _localizationData.Get("Achievement_unlocked");
        }

        void OnDestroy()
        {
            // Pairs with the Subscribe in Start so the module stops calling OnProgressUpdated on
            // this object after it is destroyed.
            _achievementModule.OnProgressUpdated.Unsubscribe(OnProgressUpdated);
        }
        
        private void ClaimRevenue(string type)
        {
            // The command result is cast straight to a list of chest rewards, which is then handed
            // to the popup that opens next.
            var rewards = (List<ChestsRewardDef>)SharedLogicCommand.AchievementModule.ClaimReward(type);
            
            var rewardScreen = (QuestRewardPopupScreen) _gui.Show<QuestRewardPopupScreen>(GuiScreenType.Dialog);
            rewardScreen.SetRewards(rewards);
        }

        public void ApplyDefinition(global::AchievementDef currentLvl)
        {
            gameObject.SetActive(true);
            Definition = currentLvl;
            // The player's state is looked up by the definition's Type and used only within this
            // call; it is not stored.
            var achievementState = _achievementModule.Achievements[currentLvl.Type];
            
            _overallPointsValue.text = currentLvl.ProgressPoints.ToString();

            _levelText.text = currentLvl.Level.ToString();
            
            _revenueButtonText.text = _localizationData.Get("Claim");
            
            UpdateDescription(currentLvl);

            UpdateIconColors(currentLvl.Grade);

            // Completed means every reward has been collected; in that case the progress text,
            // slider and reward preview are not updated, and only the completed container is
            // shown.
            Completed = achievementState.AllRewardsCollected;

            if (!Completed)
            {
                UpdateProgress(achievementState.CurrentProgress);

                _reward = _definitions.ChestsRewardDefDict[Definition.RewardId];
                SetReward(_reward);
            }

            // UpdateProgress may already have set RewardAvailable from the goal comparison; the
            // state's own answer replaces it here, while later progress events use the goal
            // comparison again.
            RewardAvailable = achievementState.IsRewardAvailable();
            
            ShowRewardAvailable(RewardAvailable);

            ShowAchievementCompleted(Completed);
        }

        /// <summary>
        /// Grade 0 gives bronze, 1 silver and 2 gold; any other grade logs an error and leaves both
        /// images white.
        /// </summary>
        private void UpdateIconColors(int grade)
        {
            var mainColor = Color.white;
            var backColor = Color.white;

            switch (grade)
            {
                case 0:
                    mainColor = _bronze;
                    backColor = _bronzeBack;
                    break;
                case 1:
                    mainColor = _silver;
                    backColor = _silverBack;
                    break;
                case 2:
                    mainColor = _gold;
                    backColor = _goldBack;
                    break;
                default:
                    Debug.LogError("Unknown achievement definition grade");
                    break;
            }

            _mainIcon.color = mainColor;
            _mainIconBackground.color = backColor;
        }

        private void UpdateProgress(int amount)
        {
            // Example: with Goal 10 and amount 13, completed is true and progress is capped at 10,
            // so the text reads 10/10 and the slider is full.
            var completed = amount >= Definition.Goal;
            var progress = completed ? Definition.Goal : amount;

            StringCache.builder.Length = 0;

            var rewardTextColorHex = ColorUtility.ToHtmlStringRGB(completed 
                ? _rewardTextolorCompleted 
                : _rewardTextColorRegular);
            
            // Builds a template with the color already filled in and {0}/{1} left for
            // ConcatFormat; a color of FFAA00 gives "<color=#FFAA00>{0}</color>/{1}".
            var progressText = string.Format("<color=#{0}>{1}</color>/{2}", rewardTextColorHex, "{0}", "{1}");

            if (Definition.IsCountable)
            {
                _progress.SetText(StringCache.builder.ConcatFormat(progressText, progress, Definition.Goal));
                // The float cast avoids integer division: 3 of 10 gives 0.3, and Clamp01 keeps the
                // fill between 0 and 1.
                _slider.fillAmount = Mathf.Clamp01(progress/(float)Definition.Goal);
            }
            else
            {
                // A non-countable achievement is shown as 0/1 or 1/1, with an empty or full
                // slider.
                var count = completed ? 1 : 0;
                _progress.SetText(StringCache.builder.ConcatFormat(progressText, count, 1));

                _slider.fillAmount = count;
            }

            // Reaching the goal here shows the claim button straight away, without waiting for the
            // state to be read again.
            RewardAvailable = completed;
            ShowRewardAvailable(RewardAvailable);
        }

        private void SetReward(ChestsRewardDef reward)
        {
            _rewardItem.SetReward(reward);
        }

        /// <summary>
        /// The claim button and the progress text are never shown together.
        /// </summary>
        private void ShowRewardAvailable(bool state)
        {
            _getRevenueButton.gameObject.SetActive(state);
            _progress.gameObject.SetActive(!state);
        }

        private void UpdateDescription(global::AchievementDef currentLvl)
        {
            StringCache.builder.Length = 0;
            // The localized description is used as a format string, and Goal fills its {0}.
            _description.SetText(StringCache.builder.ConcatFormat(_localizationData.Get(currentLvl.Description), currentLvl.Goal));
        }

        private void OnProgressUpdated(string type, int newAmount)
        {
            // Events that arrive before any definition is applied, or that belong to another
            // achievement type, are ignored.
            if (Definition != null && Definition.Type == type)
            {
                UpdateProgress(newAmount);
            }
        }

        private void ShowAchievementCompleted(bool state)
        {
            _completedContainer.SetActive(state);
            _inProgressContainer.SetActive(!state);
        }
    }
}
