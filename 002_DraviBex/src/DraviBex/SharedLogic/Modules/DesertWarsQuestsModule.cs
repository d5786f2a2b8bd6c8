/*
 * Keeps regular and career quests together in State.Quests, told apart only by their def's
 * QuestClass, and the career steps reached in State.CareerSteps, announcing changes through the
 * scheduled actions. Progress from game code goes through the type-based methods, which first run
 * UpdateRegularQuests so that quests whose cooldown has ended are replaced before progress is
 * counted. Every progress update then passes through SetProgress, which clamps the value and fires
 * the events. Claiming sets RevenueUsed and stamps Timestamp, which starts the cooldown that
 * CooldownEnd measures. Most methods index _questDefsDict by quest id, so a quest in state without
 * a def makes them throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using S;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The player's quests. Regular quests are the combat missions: a few at a time, each replaced
	/// by another one CooldownTime seconds after its reward is claimed, and one of them may be
	/// rerolled once a day. Career quests come three to a career step; the step's reward can be
	/// claimed once all its quests are claimed, and that opens the next step.
	/// </summary>
	public class DesertWarsQuestsModule : SharedLogicModule<QuestModuleState>
	{
		/// <summary>
		/// The QuestClass values that separate regular from career quests; they are matched exactly
		/// against the defs.
		/// </summary>
		private const string RegularQuestClass = "Regular";
		private const string CareerQuestClass = "Career";
		/// <summary>
		/// How many regular quests the default state starts with; replacement and reroll swap a
		/// quest in its own slot, so they keep this count.
		/// </summary>
		private const int RegularQuestsCount = 3;

		[GooglePageRef("Quests")] [Dependency] private List<QuestDef> _questDefs;
		[Dependency] private Dictionary<string, QuestDef> _questDefsDict;
		/// <summary>
		/// The list order is the career order: the default state starts the first step, and
		/// claiming a step starts the one after it.
		/// </summary>
		[GooglePageRef("CareerSteps")] [Dependency] private List<CareerStepDef> _careerStepDefs;
		[Dependency] private Dictionary<string, CareerStepDef> _careerStepDefsDict;
		[Dependency] private Dictionary<string, ChestsRewardDef> _chestsRewardDefsDict;
		[Dependency] private DesertWarsChestModule _chestModule;
		[Dependency] private MoneyModule _moneyModule;
		[Dependency] private RandomModule _randomModule;
		[Dependency] private PlayerIdentity _playerIdentity;

		public ScheduledAction OnListChanged;
		public ScheduledAction OnTimeUpdated;
		/// <summary>
		/// Fires when progress reaches Amount; a quest at Amount is out of progress for every
		/// update method, so the event does not repeat for that quest.
		/// </summary>
		public ScheduledAction<QuestDef> OnQuestCompleted;
		public ScheduledAction<string, float> OnQuestCompletedIncrement;
		public ScheduledAction<string> OnQuestError;
		public ScheduledAction<TimeSpan> OnRerollFailed;

		public DesertWarsQuestsModule()
		{
			OnListChanged = new ScheduledAction(ScheduledActionCaller);
			OnTimeUpdated = new ScheduledAction(ScheduledActionCaller);
			OnQuestCompleted = new ScheduledAction<QuestDef>(ScheduledActionCaller);
			OnQuestCompletedIncrement = new ScheduledAction<string, float>(ScheduledActionCaller);
			OnQuestError = new ScheduledAction<string>(ScheduledActionCaller);
			OnRerollFailed = new ScheduledAction<TimeSpan>(ScheduledActionCaller);
		}

		/// <summary>
		/// The first regular quests of the defs, and the first career step.
		/// </summary>
		public override void MakeDefaultState()
		{
			base.MakeDefaultState();

			if (_questDefs == null)
				return;

			// With fewer regular defs than RegularQuestsCount, fewer slots exist, and nothing
			// outside the debug commands adds one later.
			foreach (var def in _questDefs.Where(q => q.QuestClass == RegularQuestClass).Take(RegularQuestsCount))
				State.Quests.Add(new QuestState { Id = def.Id });

			if (_careerStepDefs != null && _careerStepDefs.Count > 0)
				StartCareerStep(_careerStepDefs[0]);
		}

		#region Progress

		/// <summary>
		/// Counts toward every quest in progress of this type, regular and career alike; e.g. delta
		/// 1 on a quest at 4 of 5 completes it.
		/// </summary>
		public void IncrementQuestByType(string type, int delta)
		{
			// Refreshing first lets a quest whose cooldown just ended be replaced, so the new
			// quest can count this progress.
			UpdateRegularQuests();
			foreach (var quest in QuestsInProgress())
			{
				var def = _questDefsDict[quest.Id];
				if (def.QuestType == type)
					SetProgress(quest, def, quest.Completed + delta);
			}
		}

		/// <summary>
		/// Like IncrementQuestByType, but the def's Param must also equal param exactly.
		/// </summary>
		public void IncrementQuestByTypeAndParam(string type, string param, int delta)
		{
			UpdateRegularQuests();
			foreach (var quest in QuestsInProgress())
			{
				var def = _questDefsDict[quest.Id];
				if (def.QuestType == type && def.Param == param)
					SetProgress(quest, def, quest.Completed + delta);
			}
		}

		/// <summary>
		/// Starts the quests of this type over; a quest already completed keeps its progress.
		/// </summary>
		public void ResetQuestByType(string type)
		{
			UpdateRegularQuests();
			foreach (var quest in QuestsInProgress())
			{
				var def = _questDefsDict[quest.Id];
				if (def.QuestType == type)
					SetProgress(quest, def, 0);
			}
		}

		/// <summary>
		/// Sets progress outright, clamped by SetProgress: a value of 7 on Amount 5 gives 5 and
		/// completes the quest, and a negative value gives 0.
		/// </summary>
		public void SetQuestCompletedCounterByType(string type, int value)
		{
			UpdateRegularQuests();
			foreach (var quest in QuestsInProgress())
			{
				var def = _questDefsDict[quest.Id];
				if (def.QuestType == type)
					SetProgress(quest, def, value);
			}
		}

		/// <summary>
		/// Unlike the type-based methods, this does not refresh regular quests first; an unknown,
		/// completed or claimed quest is ignored without an error.
		/// </summary>
		[SharedCommand]
		internal void IncrementQuestById(string questId, int delta)
		{
			var quest = FindQuest(questId);
			if (quest == null)
				return;

			var def = _questDefsDict[questId];
			if (IsInProgress(quest, def))
				SetProgress(quest, def, quest.Completed + delta);
		}

		/// <summary>
		/// Progress stays within [0, Amount].
		/// </summary>
		private void SetProgress(QuestState quest, QuestDef def, int completed)
		{
			// e.g. with Amount 10, 12 becomes 10 and -3 becomes 0.
			completed = LordaraMathf.Min(LordaraMathf.Max(completed, 0), def.Amount);
			if (completed == quest.Completed)
				return;

			quest.Completed = completed;
			OnQuestCompletedIncrement.Schedule(quest.Id, completed);
			if (completed >= def.Amount)
				OnQuestCompleted.Schedule(def);
		}

		private List<QuestState> QuestsInProgress()
		{
			return State.Quests.Where(q => IsInProgress(q, _questDefsDict[q.Id])).ToList();
		}

		private static bool IsInProgress(QuestState quest, QuestDef def)
		{
			// A completed quest that is not yet claimed is out of progress but still claimable.
			return !quest.RevenueUsed && quest.Completed < def.Amount;
		}

		#endregion

		#region Rewards

		/// <summary>
		/// Returns the rewards given, or null after scheduling OnQuestError when nothing can be
		/// claimed.
		/// </summary>
		[SharedCommand]
		internal List<ChestsRewardDef> ClaimQuestReward(string questId, bool doubleReward)
		{
			if (!CanClaimQuestReward(questId))
			{
				OnQuestError.Schedule("Quest '" + questId + "' has no reward to claim");
				return null;
			}

			var quest = FindQuest(questId);
			var def = _questDefsDict[questId];
			quest.RevenueUsed = true;
			// The claim time starts the cooldown that CooldownEnd measures from this Timestamp.
			quest.Timestamp = CommandTimestamp.Ticks;

			// Empty reward ids are skipped; doubleReward doubles both rewards.
			var rewards = GiveRewards(doubleReward, def.RevenueId, def.RevenueId2);
			OnListChanged.Schedule();
			return rewards;
		}

		[SharedCommand]
		internal List<ChestsRewardDef> ClaimStepReward(string stepId)
		{
			if (!CanClaimStepReward(stepId))
			{
				OnQuestError.Schedule("Career step '" + stepId + "' has no reward to claim");
				return null;
			}

			var step = State.CareerSteps.First(s => s.Id == stepId);
			step.Claimed = true;

			var def = _careerStepDefsDict[stepId];
			var rewards = GiveRewards(false, def.RewardId, def.RewardId2);

			// The step after the claimed def in _careerStepDefs starts next; claiming the last
			// step starts none, and GetCurrentCareerStepId then returns null.
			var next = _careerStepDefs.IndexOf(def) + 1;
			if (next < _careerStepDefs.Count)
				StartCareerStep(_careerStepDefs[next]);

			OnListChanged.Schedule();
			return rewards;
		}

		/// <summary>
		/// Chest coins go to the money module, every other reward through the chest module.
		/// </summary>
		private List<ChestsRewardDef> GiveRewards(bool isDouble, params string[] rewardIds)
		{
			var result = new List<ChestsRewardDef>();
			foreach (var rewardId in rewardIds)
			{
				if (string.IsNullOrEmpty(rewardId))
					continue;

				// Doubling works on what Copy returns: e.g. Amount 50 and MaxAmount 80 become 100
				// and 160.
				var reward = _chestsRewardDefsDict[rewardId].Copy();
				if (isDouble)
				{
					reward.Amount *= 2;
					reward.MaxAmount *= 2;
				}

				// Chest money is added as a number and listed as is; other rewards are listed as
				// the chest module returns them.
				if (reward.ItemType == "chestMoney")
				{
					_moneyModule.AddChestCoins(reward.Amount);
					result.Add(reward);
				}
				else
				{
					result.Add(_chestModule.GiveRewardToPlayer(reward));
				}
			}
			return result;
		}

		public bool CanClaimQuestReward(string questId)
		{
			var quest = FindQuest(questId);
			return quest != null && !quest.RevenueUsed && quest.Completed >= _questDefsDict[questId].Amount;
		}

		/// <summary>
		/// A step reached and not claimed yet, whose quests are all claimed.
		/// </summary>
		public bool CanClaimStepReward(string stepId)
		{
			var step = State.CareerSteps.FirstOrDefault(s => s.Id == stepId);
			if (step == null || step.Claimed)
				return false;

			// A step that lists no quests passes this loop, so its reward is claimable at once.
			foreach (var questId in StepQuestIds(_careerStepDefsDict[stepId]))
			{
				var quest = FindQuest(questId);
				if (quest == null || !quest.RevenueUsed)
					return false;
			}
			return true;
		}

		public bool AnyCompletedQuests
		{
			get { return State.Quests.Any(q => IsClass(q, RegularQuestClass) && CanClaimQuestReward(q.Id)); }
		}

		public bool AnyCompletedCareerQuests
		{
			get { return State.Quests.Any(q => IsClass(q, CareerQuestClass) && CanClaimQuestReward(q.Id)); }
		}

		public bool AnyCompleteSteps
		{
			get { return State.CareerSteps.Any(s => CanClaimStepReward(s.Id)); }
		}

		#endregion

		#region Regular quests

		/// <summary>
		/// Copies of the regular quests, in their slot order.
		/// </summary>
		public List<QuestState> GetRegularQuests()
		{
			return State.Quests.Where(q => IsClass(q, RegularQuestClass)).Select(q => q.Copy()).ToList();
		}

		public bool IsQuestInCooldown(DateTime now, string questId)
		{
			var quest = FindQuest(questId);
			// Only claimed quests cool down; an unclaimed quest is never in cooldown.
			return quest != null && quest.RevenueUsed && now.Ticks < CooldownEnd(quest);
		}

		public bool HasQuestsToReroll(DateTime now, string questClass)
		{
			// CanReroll also requires a regular quest, so only the regular class can return true.
			return now.Ticks >= State.Stats.NextRerollTime
				&& State.Quests.Any(q => IsClass(q, questClass) && CanReroll(q));
		}

		/// <summary>
		/// Replaces a regular quest not completed yet by another one; the next reroll is allowed
		/// when the player's day ends.
		/// </summary>
		[SharedCommand]
		internal void RerollQuest(string questId)
		{
			var index = State.Quests.FindIndex(q => q.Id == questId);
			// A missing or non-rerollable quest is reported as an error before the reroll time is
			// checked.
			if (index < 0 || !CanReroll(State.Quests[index]))
			{
				OnQuestError.Schedule("Quest '" + questId + "' can't be rerolled");
				return;
			}

			if (CommandTimestamp.Ticks < State.Stats.NextRerollTime)
			{
				OnRerollFailed.Schedule(new TimeSpan(State.Stats.NextRerollTime - CommandTimestamp.Ticks));
				return;
			}

			// The old quest's slot gets a new QuestState for the chosen quest.
			State.Quests[index] = new QuestState { Id = ChooseNewRegularQuest(questId).Id };
			// e.g. with three hours left in the player's day, the next reroll is allowed three
			// hours from now.
			State.Stats.NextRerollTime = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
			OnListChanged.Schedule();
		}

		/// <summary>
		/// Gives a new quest in place of each regular quest whose cooldown is over.
		/// </summary>
		internal void UpdateRegularQuests()
		{
			var replaced = false;
			for (var i = 0; i < State.Quests.Count; i++)
			{
				var quest = State.Quests[i];
				// Skips career quests, unclaimed quests and quests still cooling down.
				if (!IsClass(quest, RegularQuestClass) || !quest.RevenueUsed || CommandTimestamp.Ticks < CooldownEnd(quest))
					continue;

				State.Quests[i] = new QuestState { Id = ChooseNewRegularQuest(quest.Id).Id };
				replaced = true;
			}

			if (replaced)
			{
				OnTimeUpdated.Schedule();
				OnListChanged.Schedule();
			}
		}

		/// <summary>
		/// A regular quest the player does not have, at random; the same one again when there is
		/// no other.
		/// </summary>
		private QuestDef ChooseNewRegularQuest(string replacedId)
		{
			var candidates = _questDefs
				.Where(d => d.QuestClass == RegularQuestClass && State.Quests.All(q => q.Id != d.Id))
				.ToList();
			// e.g. four regular defs with three held leave one candidate; three defs with three
			// held leave none.
			if (candidates.Count == 0)
				return _questDefsDict[replacedId];

			return candidates[_randomModule.RandomInt(0, candidates.Count)];
		}

		private bool CanReroll(QuestState quest)
		{
			return IsClass(quest, RegularQuestClass) && IsInProgress(quest, _questDefsDict[quest.Id]);
		}

		private long CooldownEnd(QuestState quest)
		{
			// e.g. for a quest claimed at T with CooldownTime 3600, the cooldown lasts until T
			// plus one hour, 36,000,000,000 ticks later.
			return quest.Timestamp + TimeSpan.FromSeconds(_questDefsDict[quest.Id].CooldownTime).Ticks;
		}

		#endregion

		#region Career

		public string GetCurrentCareerStepId()
		{
			// Only one step is unclaimed at a time, since the next one starts when a step is
			// claimed; the result is null once all steps are claimed.
			var step = State.CareerSteps.FirstOrDefault(s => !s.Claimed);
			return step != null ? step.Id : null;
		}

		public bool IsCareerStepClaimed(string stepId)
		{
			return State.CareerSteps.Any(s => s.Id == stepId && s.Claimed);
		}

		public bool IsCareerStepUnlocked(string stepId)
		{
			// A step counts as unlocked once it is in state, whether claimed or not.
			return State.CareerSteps.Any(s => s.Id == stepId);
		}

		private void StartCareerStep(CareerStepDef def)
		{
			State.CareerSteps.Add(new CareerStepState { Id = def.Id });
			foreach (var questId in StepQuestIds(def))
			{
				// A quest id that is already held is not added again, so a quest listed by two
				// steps keeps its progress and claim.
				if (FindQuest(questId) == null)
					State.Quests.Add(new QuestState { Id = questId });
			}
		}

		private static IEnumerable<string> StepQuestIds(CareerStepDef def)
		{
			return new[] { def.Quest1, def.Quest2, def.Quest3 }.Where(id => !string.IsNullOrEmpty(id));
		}

		#endregion

		public QuestState GetQuestStateCopy(string questId)
		{
			var quest = FindQuest(questId);
			return quest != null ? quest.Copy() : null;
		}

		private QuestState FindQuest(string questId)
		{
			return State.Quests.FirstOrDefault(q => q.Id == questId);
		}

		private bool IsClass(QuestState quest, string questClass)
		{
			return _questDefsDict[quest.Id].QuestClass == questClass;
		}

		#region Debug

		[SharedCommand]
		internal void DebugSkipCooldown()
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			// Zeroing Timestamp puts each claimed quest's cooldown end in the past, so the update
			// below replaces every claimed regular quest.
			foreach (var quest in State.Quests.Where(q => q.RevenueUsed))
				quest.Timestamp = 0;
			State.Stats.NextRerollTime = 0;
			UpdateRegularQuests();
		}

		/// <summary>
		/// Gives the player the quest anew: a regular one in place of the first regular quest.
		/// </summary>
		[SharedCommand]
		internal void DebugGetQuestById(string questId)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			var def = _questDefsDict[questId];
			// A held quest is reset in its slot; a regular quest that is not held takes the first
			// regular slot; anything else is appended, including a regular quest when no regular
			// slot exists.
			var index = State.Quests.FindIndex(q => q.Id == questId);
			if (index < 0 && def.QuestClass == RegularQuestClass)
				index = State.Quests.FindIndex(q => IsClass(q, RegularQuestClass));

			if (index >= 0)
				State.Quests[index] = new QuestState { Id = questId };
			else
				State.Quests.Add(new QuestState { Id = questId });
			OnListChanged.Schedule();
		}

		[SharedCommand]
		internal void DebugCompleteCurrent()
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			// Sets every quest in progress, career quests included, to its Amount, which completes
			// it.
			foreach (var quest in QuestsInProgress())
			{
				var def = _questDefsDict[quest.Id];
				SetProgress(quest, def, def.Amount);
			}
		}

		[SharedCommand]
		internal void DebugIncrementQuestById(string questId, int delta)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			IncrementQuestById(questId, delta);
		}

		#endregion
	}
}
