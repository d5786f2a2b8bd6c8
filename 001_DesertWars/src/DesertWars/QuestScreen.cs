using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using S;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;

namespace DesertWars {
	/// <summary>
	/// The quests screen, one tab a page: daily rewards, combat missions, career goals and
	/// achievements. The achievements page has a row for each achievement, at the level whose
	/// reward comes next. Its static helpers word a quest and take the player to where it is
	/// advanced.
	/// </summary>
	public class QuestScreen : TabPanel {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private AchievementModule _achievementModule;
		[Dependency]
		private Definitions _definitions;

		[SerializeField]
		private List<AchievementPageItem> _achievementItems;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_gui.OnChangeScreen += OnChangeScreen;
			// Tab captions in page order; the Show methods below pick the pages by that order.
			_actions = new Dictionary<string, UnityAction> {
				{ "daily_rewards_caption", ShowDailyReawards },
				{ "combat_missions_caption", ShowCombatMissions },
				{ "career_goals_caption", ShowCareerGoals },
				{ "achievements_caption", ShowAchievements }
			};
			CreateControls();
			ShowCombatMissions();
		}

		public void ShowDailyReawards() {
			ShowTab(tabs[0]);
		}

		public void ShowCombatMissions() {
			ShowTab(tabs[1]);
		}

		public void ShowCareerGoals() {
			ShowTab(tabs[2]);
		}

		public void ShowAchievements() {
			ShowTab(tabs[3]);
			UpdateAchievements();
		}

		private void OnDestroy() {
			_gui.OnChangeScreen -= OnChangeScreen;
		}

		/// <summary>
		/// Back on top (a reward popup closed): the achievements shown move on to the levels their
		/// claims reached.
		/// </summary>
		private void OnChangeScreen(Component from, Component to) {
			if (to == this && tabs[3].activeSelf) {
				UpdateAchievements();
			}
		}

		private void UpdateAchievements() {
			var index = 0;
			foreach (var achievement in _achievementModule.Achievements.Values) {
				_achievementItems[index++].ApplyDefinition(_definitions.AchievementDefs.First(d => d.Id == achievement.Id));
			}
		}

		public void Close() {
			_gui.Hide(gameObject, false);
		}

		/// <summary>
		/// Appends the quest's short name: the text "quest_&lt;QuestType&gt;" with the amount to
		/// reach, the item the quest names and the progress made.
		/// </summary>
		public static void GetLocalizedQuestName(QuestDef def, QuestState state, LocalizationData loc, StringBuilder sb) {
			sb.AppendFormat(loc.Get("quest_" + def.QuestType), def.Amount, GetLocalizedParam(def, loc), state != null ? state.Completed : 0);
		}

		/// <summary>
		/// The quest's description: the text "quest_&lt;QuestType&gt;_desc" with the same values as
		/// its name. With a builder it is appended to the builder too.
		/// </summary>
		public static string GetLocalizedQuestDescription(QuestDef def, QuestState state, LocalizationData loc, StringBuilder sb = null) {
			var description = string.Format(loc.Get("quest_" + def.QuestType + "_desc"), def.Amount, GetLocalizedParam(def, loc), state != null ? state.Completed : 0);
			if (sb != null) {
				sb.Append(description);
			}
			return description;
		}

		/// <summary>
		/// Shows where the quest is advanced: the garage with its car or weapon for the quests on an
		/// item not unlocked yet or on unlocking and upgrading, the shop's chests for opening chests,
		/// and the lobby for the battle quests.
		/// </summary>
		public static void GoTo(QuestDef def, QuestState state, Gui gui, CarsModule carsModule, WeaponsModule weaponsModule, LocalizationData loc) {
			switch (def.QuestType) {
				case "UnlockCar":
				case "UpgradeCar":
				case "UpgradeCarToLevel":
					gui.Show<CarSelectScreen>().OnSelect(def.Param, true);
					return;
				case "UpgradeAny":
				case "UpgradeAnyCarToLevel":
					gui.Show<CarSelectScreen>();
					return;
				case "UnlockGun":
				case "UpgradeGun":
				case "UpgradeWeaponToLevel":
					gui.Show<WeaponSelectScreen>().SetCarAndSelectGun(def.Param, carsModule.ActiveCarId);
					return;
				case "UpgradeAnyWeaponToLevel":
					gui.Show<WeaponSelectScreen>();
					return;
				case "OpenChest":
					gui.Show<PremiumShopScreen>().ShowChestsScreen();
					PremiumShopScreen.CameFrom = "Quests";
					return;
				case "WinOnCar":
				case "DependsOnCar":
				case "RamKillOnCar":
				case "RamStrikeOnCar":
				case "FlightDamageOnCar":
					if (!carsModule.IsCarUnlocked(def.Param)) {
						gui.Show<CarSelectScreen>().OnSelect(def.Param, true);
						return;
					}
					break;
				case "KillWithGun":
				case "DependsOnGun":
					if (!weaponsModule.IsWeaponUnlocked(def.Param)) {
						gui.Show<WeaponSelectScreen>().SetCarAndSelectGun(def.Param, carsModule.ActiveCarId);
						return;
					}
					break;
			}

			gui.Show<LobbyScreen>(GuiScreenType.Dialog);
		}

		private static string GetLocalizedParam(QuestDef def, LocalizationData loc) {
			return string.IsNullOrEmpty(def.Param) ? string.Empty : loc.Get(def.Param);
		}
	}
}
