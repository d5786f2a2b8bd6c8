/*
 * One quest row inside a career step card. Init hides the row when the quest id is empty;
 * otherwise it loads the QuestDef and a copy of the quest's state from the module, then fills the
 * description, reward, progress text and bar, and the state colours. RevenueReady and RevenueUsed
 * read that copy, so they change only on the next Init. The parent CareerStepItem reads QuestDef
 * and both properties to count its progress. Claim either claims the quest reward and then
 * refreshes both this row and the parent, or, if the reward isn't ready, sends the player to a
 * battle or to the quest's target screen.
 */
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using S;
using Tayx.Graphy.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DesertWars
{
	public class CareerStepQuestItem : MonoBehaviour
	{
		[Dependency] private LocalizationData _loc;
		[Dependency] private Definitions _definitions;
		[Dependency] private DesertWarsQuestsModule _questsModule;
		[Dependency] private Gui _gui;
		[Dependency] private LevelInitializer _levelInitializer;
		[Dependency] private TutorialModule _tutorialModule;
		[Dependency] private CarsModule _carsModule;
		[Dependency] private WeaponsModule _weaponsModule;
		
		[SerializeField] private TextMeshProUGUI _questName;
		[SerializeField] private TextMeshProUGUI _questProgress;
		[SerializeField] private TextMeshProUGUI _questReward;
		[SerializeField] private TextMeshProUGUI _questStatus;
		[SerializeField] private TextMeshProUGUI _questRewardTitle;
		[SerializeField] private Image _slider;
		[SerializeField] private Button _claimButton;
		[SerializeField] private TextMeshProUGUI _cardAmount;
		[SerializeField] private CanvasGroup _cardReward;
		[SerializeField] private RewardItem _rewardItem;

		[Header("State colors")]
		[SerializeField] private Image _hasRevenueMark;
		[SerializeField] private Color _inProgress;
		[SerializeField] private Color _claimedColor;
		[SerializeField] private Color _defaultColor;
		[SerializeField] private Color _completed;
		[SerializeField] private Color _claimButtonBgColor;
		[SerializeField] private CanvasGroup _claimed;
		
		private Color _transparent = new Color(0, 0, 0, 0);
		
		private bool _isCurrentStep;
		private CareerStepItem _careerStep;

		public QuestState QuestState { get; set; }
		public QuestDef QuestDef { get; set; }
		
		private void ResolveDependencies()
		{
			// _loc marks that every dependency is resolved, so repeated calls from Init return
			// early.
			if (_loc != null)
			{
				return;
			}
			
			_loc = ContainerHolder.Container.Resolve<LocalizationData>();
			_definitions = ContainerHolder.Container.Resolve<Definitions>();
			_questsModule = ContainerHolder.Container.Resolve<DesertWarsQuestsModule>();
			_gui = ContainerHolder.Container.Resolve<Gui>();
			_tutorialModule = ContainerHolder.Container.Resolve<TutorialModule>();
			_levelInitializer = ContainerHolder.Container.Resolve<LevelInitializer>();
			_carsModule = ContainerHolder.Container.Resolve<CarsModule>();
			_weaponsModule = ContainerHolder.Container.Resolve<WeaponsModule>();
		}

		private void Awake()
		{
			ResolveDependencies();
			_claimButton.onClick.AddListener(Claim);
		}
		
		public void Init(CareerStepItem parent, string questId, bool isCurrentStep)
		{
			// An empty id hides the row and nulls QuestDef, which the parent uses to leave the row
			// out of its total. This returns before any dependency is needed.
			if (string.IsNullOrEmpty(questId))
			{
				gameObject.SetActive(false);
				QuestDef = null;
				return;
			}
			else
			{
				gameObject.SetActive(true);
			}
			
			// Resolves in case Init runs before Awake.
			ResolveDependencies();
			QuestDef = _definitions.QuestDefDict[questId];
			// A snapshot of the quest state; RevenueReady and RevenueUsed stay fixed until Init
			// runs again.
			QuestState = _questsModule.GetQuestStateCopy(QuestDef.Id);
			_isCurrentStep = isCurrentStep;
            _careerStep = parent;

            // Attaches the Career tutorial pointer to the claim button of the "career_goal_1"
            // quest; the GetComponent check stops repeated Init calls from adding another one.
            if (QuestDef.Id == "career_goal_1" && _claimButton.gameObject.GetComponent<Tutorial>() == null)
            {
                var tut = _claimButton.gameObject.AddComponent<Tutorial>();
                tut.Setup(TutorialStep.Career, Tutorial.ArrowSide.Top, _claimButton.transform.parent.gameObject);
            }

			_questName.SetText(QuestScreen.GetLocalizedQuestDescription(QuestDef, QuestState, _loc, null));
			
			_cardReward.SetActive(true);
			_claimed.SetActive(false);
			
			_claimButton.SetActive(false);

			StringCache.builder.Length = 0;
			// Both rewards go to the single _rewardItem, with RevenueId2 passed last when present.
			var reward = _definitions.ChestsRewardDefDict[QuestDef.RevenueId];
			SetReward(reward);
			
			if (!string.IsNullOrEmpty(QuestDef.RevenueId2))
			{
				reward = _definitions.ChestsRewardDefDict[QuestDef.RevenueId2];
				SetReward(reward);
			}

			StringCache.builder.Length = 0;
			// Upgrade-to-level quests show binary progress. For example, Completed 3 against
			// Amount 5 shows "0/1" and an empty bar, while reaching 5 shows "1/1" and a full bar.
			if (QuestDef.QuestType == "UpgradeAnyCarToLevel" || QuestDef.QuestType == "UpgradeCarToLevel" ||
			    QuestDef.QuestType == "UpgradeAnyWeaponToLevel" || QuestDef.QuestType == "UpgradeWeaponToLevel")
			{
				StringCache.builder.Append( QuestState.Completed >= QuestDef.Amount ? "1/1" : "0/1");
				_slider.fillAmount = QuestState.Completed >= QuestDef.Amount ? 1 : 0;
			}
			else
			{
				StringCache.builder.ConcatFormat("{0}/{1}", QuestState.Completed, QuestDef.Amount);
				// Other quests show the raw count, so 2 of 5 gives "2/5" and a fill of 0.4; the
				// Image clamps the fill to the range 0 to 1.
				_slider.fillAmount = (float)QuestState.Completed / QuestDef.Amount;
			}
			
			_questProgress.SetText(StringCache.builder);
			_slider.color = _completed;
			
			
			
			StringCache.builder.Length = 0;
			_questRewardTitle.SetText(StringCache.builder.Append(_loc.Get("QuestRevenue")));

			StringCache.builder.Length = 0;
			
			_questName.color = _defaultColor;
			_questStatus.color = _defaultColor;
			// A completed quest either shows the claimed look with "Recieved" or the Claim button;
			// an incomplete one falls to the else branch.
			if (RevenueReady)
			{
				_questName.color = _completed;
				if (RevenueUsed)
				{
					_claimed.alpha = 1;
					_questProgress.color = _claimedColor;
					_questName.color = _claimedColor;
					_questStatus.color = _claimedColor;
					_slider.color = _claimedColor;
					
					_cardReward.SetActive(false);
					StringCache.builder.Length = 0;
					_questRewardTitle.SetText(StringCache.builder.Append(string.Empty));
					
					StringCache.builder.Length = 0;
					StringCache.builder.Append(_loc.Get("Recieved"));
				}
				else
				{
					_questProgress.color = _completed;
					_claimButton.SetActive(true);
					StringCache.builder.Append(_loc.Get("Claim"));
				}
				_questStatus.SetText(StringCache.builder);
			}
			else
			{
				StringCache.builder.Length = 0;
				// The button stays active while the quest is incomplete, and tapping it goes
				// through the navigation path in Claim.
				StringCache.builder.Append(_loc.Get("forward"));
				_questStatus.SetText(StringCache.builder);
				// Progress text uses _inProgress when isCurrentStep is false and _defaultColor
				// otherwise.
				_questProgress.color = !isCurrentStep ? _inProgress : _defaultColor;
				
				_claimButton.SetActive(true);
			}
			
			_hasRevenueMark.gameObject.SetActive(RevenueReady && !RevenueUsed);
		}

		private void SetReward(ChestsRewardDef rewardDef)
		{
			_rewardItem.SetReward(rewardDef);
		}

		private void Claim()
		{
			if (RevenueReady && !RevenueUsed)
			{
				// The dialog callback re-runs Init to take a fresh state copy, then asks the
				// parent to recount its completed rows.
				var rewards = SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(QuestDef.Id, false);
				var screen = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.Dialog);
				screen.SetRewards(rewards, () =>
				{
					Init(_careerStep, QuestDef.Id, _isCurrentStep);
					_careerStep.UpdateItem();
				});
				
				// Reports the claim to GameStatistics right after opening the dialog, not after it
				// closes.
				GameStatistics.OnCareerQuestClaimed(QuestDef.Id);
			}
			else
			{
				// Before the tutorial's second battle is finished, this starts a Team Deathmatch
				// level; after that it hands the quest to QuestScreen.GoTo.
				if (!_tutorialModule.SecondBattleFinished)
				{
					GameModePicker.GameMode = GameMode.TeamDeathmatch;
					_levelInitializer.LoadLevel();
				}
				else
				{
					QuestScreen.GoTo(QuestDef, QuestState, _gui, _carsModule, _weaponsModule, _loc);
				}
			}
		}
		
		public bool RevenueReady
		{
			// Ready once the completed count in the state copy reaches the quest's Amount.
			get { return QuestState.Completed >= QuestDef.Amount; }
		}
		
		public bool RevenueUsed
		{
			get { return QuestState.RevenueUsed; }
		}
		
		[ContextMenu(nameof(DebugIncrease))]
		public void DebugIncrease()
		{
			// Context-menu helper that adds one to the quest's progress through the shared logic
			// command, then redraws the row from a new state copy.
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById(QuestDef.Id, 1);
			Init(_careerStep, QuestDef.Id, _isCurrentStep);
		}
	}
}
