/*
 * Moves the player from the menus into a battle. It builds a TaskQueue of small tasks that hide
 * menu screens, show a loading screen, load the scene additively, hide the children of "Garage"
 * and "MenuBg" objects, and wait for the player car. LevelInitializer chooses the scene: a fixed
 * one for Survival, a rotating beginner list for noob players, and otherwise a scene derived from
 * shared time. Each task fills its [Dependency] fields through ContainerHolder when it runs and
 * calls OnComplete to let the queue advance. Tasks that must wait run a coroutine on
 * UpdateProvider.
 */
using System;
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
	public class LevelInitializer : MonoBehaviour {

		[Dependency]
		private DesertWarsQuestsModule _questModule;
		[Dependency]
		private WeaponsModule _weaponsModule;
		[Dependency]
		private CarsModule _carsModule;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private ExperienceModule _expModule;
		[Dependency]
		private CommandProcessor _commandProcessor;

		/// <summary>
		/// Length in minutes of each scene slot in GetCurrentSceneName; changing it changes which
		/// scene any given time maps to.
		/// </summary>
		public const double MatchmakingPeriodInMinutes = 3d;

		private void Awake() {
			// Fills the [Dependency] fields from the container; they stay null until this runs, so
			// LoadLevel must not be called before Awake.
			ContainerHolder.Container.BuildUp(this);
		}

		private TaskQueue taskQueue;

		private string _currentLevel;
		private bool pickerOpen;

		/// <summary>
		/// Picks the scene for the current mode and starts loading it. Survival returns early, so
		/// it skips setting SyncAllowed to false on the command processor.
		/// </summary>
		public void LoadLevel() {
			if (GameModePicker.GameMode == GameMode.Survival) {
				LoadLevel("Desert_Cosmodrome");
				FixUIDisappear.instance.enabled = false;
				return;
			}
			if (_expModule.IsNoob) {
				// Cycles through the beginner scenes by wins. For example, with 3 noob scenes and
				// 4 matches won, the index is 4 % 3 = 1.
				LoadLevel(SceneNames.NoobScenes[_expModule.MatchesWon % SceneNames.NoobScenes.Length]);
			}
			else {
				LoadLevel(GetCurrentSceneName(_sharedTime.Now));
			}
			FixUIDisappear.instance.enabled = false;
			_commandProcessor.SyncAllowed = false;
		}

		/// <summary>
		/// Counts whole three-minute slots since a fixed epoch and wraps them over the scene list,
		/// so the same time always gives the same scene. With 5 scenes, 30 minutes after the epoch
		/// gives 10 slots and 10 % 5 = 0, the first scene. At 34 minutes there are 11.33 slots,
		/// 11.33 % 5 = 1.33, and the int cast truncates this to 1.
		/// </summary>
		public static string GetCurrentSceneName(DateTime now) {
			var epoch = new DateTime(1985, 6, 25);
			TimeSpan time = now - epoch;
			double minutes = time.TotalMinutes;
			double relativeMinutes = minutes / MatchmakingPeriodInMinutes;
			var i = (int) (relativeMinutes % SceneNames.Scenes.Length);
			return SceneNames.Scenes[i];
		}

		/// <summary>
		/// Order matters here. Menu screens are hidden before the loading screen appears, and the
		/// scene is loaded and made active before the tagged garage and menu objects are hidden.
		/// The loading screen stays up until the player car exists.
		/// </summary>
		public void LoadLevel(string levelName) {

			_currentLevel = levelName;
			
			taskQueue = new TaskQueue();

			taskQueue.AddTask(new TaskHideScreen<PlayerStatsOverlay>());
			taskQueue.AddTask(new TaskHideScreen<MainMenuScreen>());
			taskQueue.AddTask(new TaskHideScreen<SettingsScreen>());
			taskQueue.AddTask(new TaskHideScreen<SetupCarScreen>());
			taskQueue.AddTask(new TaskHideScreen<QuestScreen>());
			taskQueue.AddTask(new TaskHideScreen<DesertWarsLeaderboard>());
			taskQueue.AddTask(new TaskHideScreen<PremiumShopScreen>());
			taskQueue.AddTask(new TaskHideScreen<LobbyScreen>());
			taskQueue.AddTask(new TaskHideScreen<BattleCratePopup>());
			taskQueue.AddTask(new TaskHideScreen<SuperChestPopupScreen>());
			taskQueue.AddTask(new TaskCloseScreen<ChatScreen>());
			taskQueue.AddTask(new TaskShowLoadingScreen(levelName));
			taskQueue.AddTask(new TaskLoadScene(levelName, true));
			taskQueue.AddTask(new TaskSetVisibilityByTag(false, "Garage"));
			taskQueue.AddTask(new TaskSetVisibilityByTag(false, "MenuBg"));
			taskQueue.AddTask(new TaskWaitForPlayerSpawn());
			taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());
			taskQueue.OnQueueComplete = () => {
			};
			taskQueue.RunQueue();
			// Called right after RunQueue, not from OnQueueComplete.
			AdsManager.LoadInterstitial();
		}

		/// <summary>
		/// Skips hiding the menu screens and passes reload=true, so TaskLoadScene unloads the named
		/// scene before loading it again.
		/// </summary>
		public void ReloadLevel(string levelName) {
			taskQueue = new TaskQueue();

			taskQueue.AddTask(new TaskShowLoadingScreen(levelName));
			taskQueue.AddTask(new TaskLoadScene(levelName, true, true));
			taskQueue.AddTask(new TaskSetVisibilityByTag(false, "Garage"));
			taskQueue.AddTask(new TaskSetVisibilityByTag(false, "MenuBg"));
			taskQueue.AddTask(new TaskWaitForPlayerSpawn());
			taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());
			taskQueue.OnQueueComplete = () => {
			};
			taskQueue.RunQueue();
		}
	}


	/// <summary>
	/// Closes screen T through Gui, then completes in the same call.
	/// </summary>
	public class TaskCloseScreen<T> : DraviBex.TaskQueueLib.Task where T : MonoBehaviour {
		[Dependency]
		private Gui _gui;

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_gui.Close<T>();
			OnComplete.Invoke(this);
		}
	}

	/// <summary>
	/// Hides screen T instead of closing it, then completes in the same call.
	/// </summary>
	public class TaskHideScreen<T> : DraviBex.TaskQueueLib.Task where T : MonoBehaviour {
		[Dependency]
		private Gui _gui;

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_gui.Hide<T>();
			OnComplete.Invoke(this);
		}
	}

	/// <summary>
	/// Loads a named scene additively in a coroutine on UpdateProvider and feeds its progress to
	/// the loading screen. If setActive is true, it also makes that scene the active one.
	/// </summary>
	public class TaskLoadScene : DraviBex.TaskQueueLib.Task {
		[Dependency]
		private UpdateProvider _updateProvider;
		[Dependency]
		private Gui _gui;
		private string _levelName;
		/// <summary>
		/// The loading screen reads this through the GetProgress delegate; it is set to 1 once
		/// loading ends.
		/// </summary>
		public float progress;
		private bool _setActive;
		private bool _reload;

		public TaskLoadScene(string levelName, bool setActive, bool reload=false) {
			_levelName = levelName;
			_setActive = setActive;
			_reload = reload;
			
		}

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_updateProvider.StartCoroutine(LoadScene());
		}

		System.Collections.IEnumerator LoadScene() {
			LoadingScreen loadingScreen = _gui.Get<LoadingScreen>();
			// The delegate reads the field each time it is called, so the loading screen sees the
			// latest progress value.
			loadingScreen.GetProgress = () => 
				progress;

			if (_reload) {
				// The unload happens first so the isLoaded check below finds the scene gone and
				// loads it fresh.
				SceneManager.UnloadScene(_levelName);
			}
			
			Scene scene = SceneManager.GetSceneByName(_levelName);
			// A scene that is already loaded is not loaded again, and progress jumps straight to
			// 1.
			if (!scene.isLoaded) {
				AsyncOperation loadOperation = SceneManager.LoadSceneAsync(_levelName, LoadSceneMode.Additive);

				while (!loadOperation.isDone) {
					// Waits one frame, then samples progress, until the load reports done.
					yield return null;
					progress = loadOperation.progress;
				}
			}

			progress = 1.0f;

			if (_setActive) {
				// The Scene value fetched before loading referred to a scene that was not loaded
				// yet, so it is looked up again.
				scene = SceneManager.GetSceneByName(_levelName);
				SceneManager.SetActiveScene(scene);
			}

			OnComplete.Invoke(this);
		}
	}

	/// <summary>
	/// Loads the first scene after startup. While the tutorial mission is unfinished, it loads
	/// "Desert_Cosmodrome", switches the game mode and hides the garage children; otherwise it
	/// loads the menu background scene.
	/// </summary>
	public class TaskPickLevel : DraviBex.TaskQueueLib.Task {
		[Dependency]
		private UpdateProvider _updateProvider;
		[Dependency]
		private Gui _gui;
		[Dependency]
		private TutorialModule _tutorialModule;
		[Dependency]
		private DesertWarsConfig _config;

		private float progress;

		

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_updateProvider.StartCoroutine(LoadScene());
		}

		System.Collections.IEnumerator LoadScene() {

			string levelName = string.Empty;
			
			if (!_tutorialModule.TutorialMissionFinished) {
				levelName = "Desert_Cosmodrome";
				
				GameModePicker.GameMode = GameMode.TutorialMission;

				SetVisibilityByTag("Garage", false);
			} 
			else
			{
				levelName = "main_menu_bg_new";
			}
			
			

			LoadingScreen loadingScreen = _gui.Get<LoadingScreen>();
			loadingScreen.GetProgress = () =>
				progress;

			Scene scene = SceneManager.GetSceneByName(levelName);
			if (!scene.isLoaded) {
				AsyncOperation loadOperation = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);

				while (!loadOperation.isDone) {
					yield return null;
					progress = loadOperation.progress;
				}
			}

			progress = 1.0f;

			// Only the tutorial scene becomes active; the menu background is loaded additively and
			// left inactive.
			if (levelName == "Desert_Cosmodrome") {
				scene = SceneManager.GetSceneByName(levelName);
				SceneManager.SetActiveScene(scene);
			}

			OnComplete.Invoke(this);
		}

		/// <summary>
		/// Toggles the direct children of each tagged object, not the objects themselves.
		/// FindGameObjectsWithTag only returns active objects, so the parents must stay active to
		/// be found again later.
		/// </summary>
		void SetVisibilityByTag(string tag, bool visible) {
			var gmObjectsWithTag = GameObject.FindGameObjectsWithTag(tag);
			for (int i = 0; i < gmObjectsWithTag.Length; i++) {
				for (int j = 0; j < gmObjectsWithTag[i].transform.childCount; j++) {
					var child = gmObjectsWithTag[i].transform.GetChild(j);
					child.gameObject.SetActive(visible);
				}
			}
		}
	}

	/// <summary>
	/// Queue-task form of the same child-visibility toggle. It has no dependencies, so it does not
	/// call BuildUp.
	/// </summary>
	public class TaskSetVisibilityByTag : DraviBex.TaskQueueLib.Task {

		string _tag;
		bool _visible;
		public TaskSetVisibilityByTag(bool visible, string tag) {
			_tag = tag;
			_visible = visible;
		}
		public override void Run() {
			var gmObjectsWithTag = GameObject.FindGameObjectsWithTag(_tag);
			for (int i = 0; i < gmObjectsWithTag.Length; i++) {
				for (int j = 0; j < gmObjectsWithTag[i].transform.childCount; j++) {
					var child = gmObjectsWithTag[i].transform.GetChild(j);
					child.gameObject.SetActive(_visible);
				}
			}

			OnComplete.Invoke(this);
		}
	}

	/// <summary>
	/// Shows screen T with the given GuiScreenType, then completes in the same call.
	/// </summary>
	public class TaskShowScreen<T> : DraviBex.TaskQueueLib.Task where T : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		private GuiScreenType _guiScreenType;

		public TaskShowScreen(GuiScreenType guiScreenType) {
			_guiScreenType = guiScreenType;
		}

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			_gui.Show<T>(_guiScreenType);
			OnComplete.Invoke(this);
		}
	}
}
