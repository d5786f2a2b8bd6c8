/*
 * Shows one quest row: its name, progress, reward, cooldown and action buttons. Init looks up
 * QuestDef by the state's id. UpdateProgress then fetches a fresh state copy from the module and
 * sets the buttons, progress text, slider and colours, and SetupRevenue fills in the reward.
 * Update runs every frame to show the cooldown countdown built from QuestDef.CooldownTime and the
 * state's Timestamp. Buttons are wired in Awake: play starts a battle or navigates to the quest
 * target, and the claim buttons open the reward popup, the doubled one only after an ad.
 */
using System;
using System.Collections.Generic;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using S;
using DraviBex.ServerClientUtils;
using TMPro;

namespace DesertWars
{
	public class QuestPageItem: MonoBehaviour
	{
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private DesertWarsQuestsModule _questModule;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private Gui _gui;
		[Dependency]
		private Dictionary<string, ChestsRewardDef> _chestsRewardDefsDict;
		[Dependency]
		private Dictionary<string, QuestDef> _questDefsDict;
		[Dependency]
		private AdsManager _ads;
		[Dependency]
		private CarsModule _carsModule;
		[Dependency]
		private WeaponsModule _weaponsModule;
		[Dependency]
		private LevelInitializer _levelInitializer;
		[Dependency]
		private TutorialModule _tutorialModule;

		[Header("Quest details")]
		[SerializeField] private TextMeshProUGUI _name;
		[SerializeField] private TextMeshProUGUI _progress;
		[SerializeField] private Color _notStarted;
		[SerializeField] private Color _inProgress;
		[SerializeField] private Color _inProgressBackground;
		[SerializeField] private Color _inProgressBackgroundLight;
		[SerializeField] private Color _completed;
		[SerializeField] private Color _completedBackground;

		[Header("Buttons")]
		[SerializeField] private Button _playButton;
		[SerializeField] private Button _getRevenueButton;
		[SerializeField] private Button _getRevenueX2Button;
		
		[Header("Cooldown")]
		[SerializeField] private GameObject _cooldownLocker;
		[SerializeField] private TextMeshProUGUI _cooldownText;
		private const int _minimalCooldownMinutes = 30;

		[Header("Rewards details")]
		[SerializeField] private Image _hasRevenueMark;

		[Space]
		[SerializeField] private RewardItem _rewardItem;
		[SerializeField] private Image _slider;

		public S.QuestState QuestState { get; set; }

		public QuestDef QuestDef { get; set; }

		void Awake()
		{
			SubscribeQuestGetRevenueButton();
		}

		private void Update()
		{
			if (QuestDef == null || QuestState == null)
			{
				return;
			}

			var time = GetCooldown();

			if (_cooldownLocker != null)
			{
				// The cooldown locker is visible only while the remaining time is positive.
				var isCooldown = time.Ticks > 0;

				_cooldownLocker.SetActive(isCooldown);
			}

			StringCache.builder.Length = 0;
			// With 1 h 2 m 3 s left, this appends "1:02:03" on a new line inside a size-50 tag,
			// filling the localized QuestCooldown template.
			StringCache.builder.ConcatFormat(_localizationData.Get("QuestCooldown"),
				"\n<size=50>" + $"{time.Hours:D1}:{time.Minutes:D2}:{time.Seconds:D2}" + "</size>");
			if (_cooldownText != null)
			{
				_cooldownText.SetText(StringCache.builder);
			}
		}

		public TimeSpan GetCooldown()
		{
			// CooldownTime is in seconds, and the time elapsed since Timestamp is subtracted from
			// it. With CooldownTime 3600 and 600 s elapsed, 50 minutes remain; once the cooldown
			// has passed, the result is negative. Timestamp must use the same tick units as
			// SharedTime.Now.
			var cooldownTimeSpan = new TimeSpan(0, 0, 0, QuestDef.CooldownTime);
			return cooldownTimeSpan - new TimeSpan(_sharedTime.Now.Ticks - QuestState.Timestamp);
		}

		public void Init(S.QuestState state)
		{
			if (_questModule == null)
			{
				//We could don't call this one, but this is safer
				ContainerHolder.Container.BuildUp(this);
			}
			
			// QuestDef must be set before UpdateProgress, which fetches a state copy by
			// QuestDef.Id and stores it in QuestState. The passed state then replaces that copy,
			// so the progress comes from the module copy while the name comes from the passed
			// state. An id missing from the dictionary throws KeyNotFoundException.
			QuestDef = _questDefsDict[state.Id];
			UpdateProgress();
			
			QuestState = state;
			_name.SetText(QuestScreen.GetLocalizedQuestDescription(QuestDef, QuestState, _localizationData));
			SetupRevenue(QuestDef);

			var isRevenueReady = RevenueReady && !RevenueUsed && _questModule.IsQuestInCooldown(_sharedTime.Now, QuestDef.Id);
			_hasRevenueMark.gameObject.SetActive(false);
		}

		/// <summary>
		/// Blanks the name and progress texts and hides both claim buttons and the reward mark.
		/// </summary>
		public void SetupCooldownUI()
		{
			StringCache.builder.Length = 0;
			_name.SetText(StringCache.builder);
			_progress.SetText(StringCache.builder);
			
			_getRevenueButton.gameObject.SetActive(false);
			_getRevenueX2Button.gameObject.SetActive(false);
			_hasRevenueMark.gameObject.SetActive(false);
		}

		public bool Selected
		{
			get { return false; }
			set { }
		}

		protected virtual void SetupRevenue(QuestDef questDef)
		{
			// When the quest's RevenueId is missing from the dictionary, an error is logged and
			// the reward item keeps its previous content.
			if (!_chestsRewardDefsDict.ContainsKey(questDef.RevenueId))
			{
				Debug.LogError("Failed to get revenue ID " + questDef.RevenueId + " for quest " + questDef.Id);
				return;
			}

			var revenueDef = _chestsRewardDefsDict[questDef.RevenueId];
			_rewardItem.SetReward(revenueDef);
		}

		private void UpdateProgress()
		{
			if (_questModule == null)
			{
				return;
			} 
			
			QuestState = _questModule.GetQuestStateCopy(QuestDef.Id);

			if (QuestState == null)
			{
				return;
			}
			// Below the target amount only the play button shows. At or above it the play button
			// hides, and the claim buttons are finally set from RevenueReady and !RevenueUsed
			// further down, so they stay hidden once the reward is used.
			if (QuestState.Completed < QuestDef.Amount)
			{
				_playButton.SetActive(true);
			}
			else
			{
				if (_getRevenueButton != null)
				{
					_getRevenueButton.gameObject.SetActive(true);
				}
				if (_getRevenueX2Button != null)
				{
					_getRevenueX2Button.gameObject.SetActive(true);
				}
				_playButton.SetActive(false);
			}

			StringCache.builder.Length = 0;
			// A "ReachLevel" quest counts as all-or-nothing, showing "0/1" or "1/1". Other quests
			// show a ratio: Completed 3 of Amount 5 gives "3/5" and a 0.6 slider fill.
			if (QuestDef.QuestType == "ReachLevel")
			{
				StringCache.builder.Append(QuestState.Completed >= QuestDef.Amount ? "1/1" : "0/1");
				_slider.fillAmount = QuestState.Completed < QuestDef.Amount ? 0 : 1;
			}
			else
			{
				StringCache.builder.ConcatFormat("{0}/{1}", QuestState.Completed, QuestDef.Amount);
				_slider.fillAmount = (float)QuestState.Completed / (float)QuestDef.Amount;
			}

			_progress.SetText(StringCache.builder);
			if (_getRevenueButton != null)
			{
				_getRevenueButton.gameObject.SetActive(RevenueReady && !RevenueUsed);
			}
			else
			{
				Debug.LogError("Congratulations! You've reproduced a rare/legendary bug. Send a message to Alex Example");
			}
			if (_getRevenueX2Button != null)
			{
				_getRevenueX2Button.gameObject.SetActive(RevenueReady && !RevenueUsed);
			}
			else
			{
				Debug.LogError("Congratulations! You've reproduced a rare/legendary bug. Send a message to Alex Example");
			}
			
			// With no progress yet, the name and progress colours are left unchanged.
			if(QuestState.Completed > 0)
			{
				var isCompleted = QuestState.Completed >= QuestDef.Amount;
				_name.color = !isCompleted ? _inProgress : _completed;
				_progress.color = !isCompleted ? _inProgress : _completed;
			}
		}

		/// <summary>
		/// Runs in Awake, before Init, while QuestState is still null. RevenueReady is then false,
		/// so the short-circuit skips RevenueUsed and both claim buttons start hidden.
		/// </summary>
		private void SubscribeQuestGetRevenueButton()
		{
			if (_getRevenueButton != null)
			{
				_getRevenueButton.onClick.AddListener(GiveRevenue);
				_getRevenueButton.gameObject.SetActive(RevenueReady && !RevenueUsed);
			}
			if (_getRevenueX2Button != null)
			{
				_getRevenueX2Button.onClick.AddListener(ShowAdForX2);
				_getRevenueX2Button.gameObject.SetActive(RevenueReady && !RevenueUsed);
			}
			_playButton.onClick.AddListener(Play);
		}

		private void Play()
		{
			// Until the tutorial's second battle is finished, Play forces Team Deathmatch and
			// loads a level directly. After that it navigates to the quest's target through
			// QuestScreen.GoTo.
			if (!_tutorialModule.SecondBattleFinished)
			{
				// HA-HA-HA-HA-HA! TDM for now!!!
				GameModePicker.GameMode = GameMode.TeamDeathmatch;
				_levelInitializer.LoadLevel();
			}
			else
			{
				QuestScreen.GoTo(QuestDef, QuestState, _gui,_carsModule, _weaponsModule, _localizationData);	
			}
			
		}

		private void ShowAdForX2()
		{
			// GiveRevenueX2 is passed as the ad's callback, with "doubleQuestReward" as the second
			// argument.
			_ads.ShowAd(GiveRevenueX2, "doubleQuestReward");
		}
		
		private void Reroll()
		{
			SharedLogicCommand.DesertWarsQuestsModule.RerollQuest(QuestDef.Id);
		}
		
		protected virtual void GiveRevenueX2()
		{
			// The doubled claim goes ahead only when the module allows a claim for this quest. It
			// then sends the claim with the doubling flag, logs the watched video against the top
			// screen's name, and opens the popup in doubled mode.
			if (!_questModule.CanClaimQuestReward(QuestDef.Id))
			{
				return;
			}
			
			var questId = QuestDef.Id;
			
			SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(questId, true);
			
			GameStatistics.OnVideoWatched(_gui.TopScreen.name, "DoubleReward", questId);

			QuestRewardPopupScreen popup = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.Dialog);
			popup.SetBattleQuestRewards(questId, true);
		}

		protected virtual void GiveRevenue()
		{
			// The single claim does not send a claim command itself. It only opens the popup for
			// this quest in single mode.
			QuestRewardPopupScreen popup = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.Dialog);
			popup.SetBattleQuestRewards(QuestDef.Id, false);
		}

		private void OnDestroy()
		{
			if (_questModule != null)
			{
				_questModule.OnTimeUpdated.Unsubscribe(UpdateProgress);
				_questModule.OnQuestCompletedIncrement.Unsubscribe(OnQuestCompletedIncrement);
			}
			_playButton.onClick.RemoveAllListeners();
		}

		private void OnQuestCompletedIncrement(string id, float counter)
		{
			// Ignores increments for other quests and refreshes the progress only when the id
			// matches.
			if (QuestDef.Id == id)
			{
				UpdateProgress();
			}
		}

		public bool RevenueReady
		{
			// Returns false while there is no state, which lets callers reach RevenueUsed safely
			// through short-circuit evaluation.
			get { return QuestState != null && QuestState.Completed >= QuestDef.Amount; }
		}

		public bool RevenueUsed
		{
			// Reads the state directly, so QuestState must be non-null here.
			get { return QuestState.RevenueUsed; }
		}
		/// <summary>
		/// This one is for test purpose! and should never be used in code!
		/// </summary>
		[ContextMenu("DebugIncrease")]
		public void DebugIncrease()
		{
			SharedLogicCommand.DesertWarsQuestsModule.
				DebugIncrementQuestById(QuestState.Id, 2);
			Debug.Log(QuestState.Id + " Completed " + QuestState.Completed);
		}
    }
}
