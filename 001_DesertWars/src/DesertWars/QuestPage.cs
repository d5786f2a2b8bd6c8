/*
 * Shows the list of regular quests. Rebuild asks the quest module for regular quests and
 * initializes one QuestPageItem per quest. It also toggles the counters label according to whether
 * quests of _questClass can be rerolled, and shows the empty-state object when no quests exist.
 * Error and reroll-failure subscriptions last from Awake to OnDestroy. List-change and completion
 * subscriptions exist only while the page is enabled, and each enable rebuilds at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityDI;
using S;
using DraviBex.UI;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using TMPro;

namespace DesertWars
{
	public class QuestPage: TabPage
	{
		[SerializeField]
		private string _questClass = "Regular";

		[Dependency]
		private DesertWarsQuestsModule _questModule;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private LocalizationData _localizationData;

		[Dependency]
		private Dictionary<string, QuestDef> _questDefsDictionary;
		
		[SerializeField]
		private QuestPageItem[] _questItems;
		[SerializeField]
		private TextMeshProUGUI _counters;
		[SerializeField]
		private GameObject _noQuestsAvailable;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_questModule.OnQuestError.Subscribe(OnQuestError);
			_questModule.OnRerollFailed.Subscribe(OnRerollFailed);
		}

		private void OnEnable()
		{
			_questModule.OnListChanged.Subscribe(Rebuild);
			_questModule.OnQuestCompleted.Subscribe(OnQuestCompleted);
			Rebuild();
		}

		private void OnDisable()
		{
			_questModule.OnListChanged.Unsubscribe(Rebuild);
			_questModule.OnQuestCompleted.Unsubscribe(OnQuestCompleted);
		}

		private void OnQuestCompleted(QuestDef q)
		{
			Rebuild();
		}

		private void OnDestroy()
		{
			_questModule.OnQuestError.Unsubscribe(OnQuestError);
			_questModule.OnRerollFailed.Unsubscribe(OnRerollFailed);
		}

		private void OnQuestError(string s)
		{
			Debug.LogError(s);
		}

		private void OnRerollFailed(TimeSpan timeToNextReroll)
		{
			// Uses only the Hours and Minutes components: 1 hour 5 minutes becomes "1:05".
			var timeString = string.Format("{0:D1}:{1:D2}", 
				timeToNextReroll.Hours, 
				timeToNextReroll.Minutes);

			var messageBoxDef = new GenericMessageBoxDef();
			messageBoxDef.Caption = _localizationData.Get("Message");
			messageBoxDef.Description = string.Format(_localizationData.Get("QuestRerollFailed"), timeString);
			// The OK button's action is empty, so the button only closes the box.
			messageBoxDef.ButtonAAction = () => { };
			messageBoxDef.ButtonALabel = _localizationData.Get("OK");

			GenericMessageBoxScreen.Show(messageBoxDef);
		}

		protected override void UpdatePage()
		{
		}

		private void Rebuild()
		{
			var questStates = _questModule.GetRegularQuests();
			// Item i shows quest i. Item slots past the quest count keep whatever they showed
			// before, and a quest count larger than _questItems throws IndexOutOfRangeException.
			for (int i = 0; i < questStates.Count; i++)
			{
				var questPageItem = _questItems[i];
				questPageItem.Init(questStates[i]);
			}

			if (_counters != null)
			{
				_counters.enabled = _questModule.HasQuestsToReroll(_sharedTime.Now, _questClass);
			}

			if (_noQuestsAvailable != null)
			{
				_noQuestsAvailable.SetActive(questStates.Count == 0);
			}
		}

		/// <summary>
		/// Passes on the module's AnyCompletedQuests flag.
		/// </summary>
		public bool AnyUnclaimedQuests()
		{
			return _questModule.AnyCompletedQuests;
		}
    }
}
