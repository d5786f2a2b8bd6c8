/*
 * Returns the player from a battle to the garage menu through a TaskQueue. The tasks show loading,
 * wait briefly, close the battle UI, disconnect Photon, unload the battle scene and load the menu
 * scenes, re-show the garage objects and menu screens, show battle results if asked, then hide
 * loading. When the queue finishes, MenuInitializer clears its switching flag and sets the
 * tutorial step. It then opens the first QuestScreen tab with something to claim and re-enables
 * FixUIDisappear and command sync, which LevelInitializer turns off.
 */
using System.Collections;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.TaskQueueLib;
using DraviBex.UI;
using DraviBex.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using SharedTime = DraviBex.ServerClientUtils.SharedTime;

namespace DesertWars {
	public class MenuInitializer : MonoBehaviour {

		[Dependency]
		private TutorialModule _tutorialModule;
		[Dependency]
		private DesertWarsQuestsModule _questsModule;
		[Dependency]
		private Gui _gui;

		[Dependency]
		private DesertWarsConfig _config;
		[Dependency]
		private DesertWarsDailyRewardModule _dailyRewardModule;
		[Dependency]
		private AchievementModule _achievementModule;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private CommandProcessor _commandProcessor;

		private TaskQueue _taskQueue;
		private bool _isSwitching;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
		}
		
		public void GotoMainMenu(bool showResults) {
			
			// Ignores calls while a switch is already running; _isSwitching is cleared only in
			// OnQueueComplete.
			if (_isSwitching) {
				return;
			}

			// The active scene is already Main, so there is nothing to switch.
			if (SceneManager.GetActiveScene().name == "Main") {
				return;
			}

			_isSwitching = true;

			_taskQueue = new TaskQueue();

			_taskQueue.AddTask( new TaskShowLoadingScreen("Garage"));
			// Real-time pause after the loading screen is shown and before the battle UI is torn
			// down.
			_taskQueue.AddTask( new TaskWaitForSeconds(0.70000005f));
			_taskQueue.AddTask( new TaskHideScreen<HUD>() );
			_taskQueue.AddTask( new TaskCloseScreen<RespawnScreen>() );
			_taskQueue.AddTask( new TaskCloseScreen<MatchStatisticScreen>() );
			_taskQueue.AddTask( new TaskCloseScreen<HUDMessage>());
			
			_taskQueue.AddTask(new TaskDisconnectPhoton());
			_taskQueue.AddTask(new TaskUnloadGameScene());
			// setActive is false: the menu background loads additively while Main, which
			// TaskUnloadGameScene made active, stays active.
			_taskQueue.AddTask(new TaskLoadScene("main_menu_bg_new", false));
			_taskQueue.AddTask(new TaskSetVisibilityByTag(true, "Garage"));
			_taskQueue.AddTask(new TaskSetVisibilityByTag(true, "MenuBg"));
			_taskQueue.AddTask(new TaskShowScreen<MainMenuScreen>(GuiScreenType.Screen));
			_taskQueue.AddTask(new TaskShowScreen<PlayerStatsOverlay>(GuiScreenType.Overlay));

			if (showResults) {
				_taskQueue.AddTask(new TaskShowBattleResults());
			}

			_taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());

			// The reward checks run in priority order and only the first match opens QuestScreen:
			// daily rewards, then combat missions, then career goals, then achievements.
			_taskQueue.OnQueueComplete = () => {
				_isSwitching = false;

				if (!_tutorialModule.FirstBattleFinished) {
					Tutorial.CurrentStep = TutorialStep.InGarage;
				}
				
				if (_tutorialModule.TutorialCompleted) {
					if (_dailyRewardModule.IsShowDailyRewardsPage(_sharedTime.Now)) {
						_gui.Show<QuestScreen>().ShowDailyReawards();
					}
					else if (_questsModule.AnyCompletedQuests) {
						_gui.Show<QuestScreen>().ShowCombatMissions();
					}
					else if (_questsModule.AnyCompletedCareerQuests || _questsModule.AnyCompleteSteps) {
						_gui.Show<QuestScreen>().ShowCareerGoals();
					}
					else if (_achievementModule.AnyRewardAvailable) {
						_gui.Show<QuestScreen>().ShowAchievements();
					}
				}
				FixUIDisappear.instance.enabled = true;
				_commandProcessor.SyncAllowed = true;
			};
			_taskQueue.RunQueue();
		}
		
	}

	/// <summary>
	/// Completes right after calling Disconnect, without waiting for any disconnect callback.
	/// </summary>
	public class TaskDisconnectPhoton : DraviBex.TaskQueueLib.Task {
		public override void Run() {
			PhotonNetwork.Disconnect();
			OnComplete.Invoke(this);
		}
	}

	/// <summary>
	/// Opens the results dialog only when the collector holds rewards; otherwise the task just
	/// completes.
	/// </summary>
	public class TaskShowBattleResults : DraviBex.TaskQueueLib.Task {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private BattleResultsCollector _battleResultsCollector;

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			if (_battleResultsCollector.BattleRewards != null) {
				_gui.Show<BattleResultsScreen>(GuiScreenType.Dialog);
			}
			OnComplete.Invoke(this);
		}
	}

	public class TaskUnloadGameScene : DraviBex.TaskQueueLib.Task {
		[Dependency]
		private UpdateProvider _updateProvider;

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_updateProvider.StartCoroutine(UnloadScene());
		}

		/// <summary>
		/// Unloads the active scene by build index and frees unused assets. It then makes Main the
		/// active scene, loading Main first if it is not in memory.
		/// </summary>
		IEnumerator UnloadScene() {
			Scene activeScene = SceneManager.GetActiveScene();

			yield return SceneManager.UnloadSceneAsync(activeScene.buildIndex);
			yield return Resources.UnloadUnusedAssets();
			
			Scene menuScene = SceneManager.GetSceneByName("Main");
			if (!menuScene.isLoaded) {
				// LoadScene without a mode uses Single mode, which replaces all loaded scenes.
				SceneManager.LoadScene("Main");
			}
			else {
				SceneManager.SetActiveScene(menuScene);
			}

			OnComplete.Invoke(this);
		}
	}

	/// <summary>
	/// Completes on the first frame that CarScript.Player is non-null; until then the queue waits
	/// here.
	/// </summary>
	public class TaskWaitForPlayerSpawn : DraviBex.TaskQueueLib.Task {
		[Dependency]
		private UpdateProvider _updateProvider;

		private float _delay;

		
		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_updateProvider.StartCoroutine(DelayedComplete());
		}

		
		IEnumerator DelayedComplete() {
			while (CarScript.Player == null) {
				yield return null;
			}
			OnComplete.Invoke(this);
		}
	}

	public class TaskWaitForSeconds : DraviBex.TaskQueueLib.Task {
		[Dependency]
		private UpdateProvider _updateProvider;

		private float _delay;

		public TaskWaitForSeconds(float delay) {
			_delay = delay;
		}
		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_updateProvider.StartCoroutine(DelayedComplete());
		}

		
		IEnumerator DelayedComplete() {
			// The wait uses real time, so it still elapses when Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(_delay);
			OnComplete.Invoke(this);
		}
	}
}
