using System;
using DraviBex.ChatClient;
using DraviBex.ClientConfig;
using DraviBex.Localization;
using DraviBex.PremiumShop;
using DraviBex.QualitySwitcher;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.TaskQueueLib;
using DraviBex.UI;
using DraviBex.UniversalSerializer;
using DraviBex.Utils;
using MessagePack;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// The game's start, on the one object of the scene "Main": creates the container, the player's
	/// shared logic, the client's services and Gui, and shows the main menu.
	/// </summary>
	public class GameInitializer : MonoBehaviour {
		private const string PlayerIdPrefsKey = "PlayerId";

		private void Awake() {
			// The client's files serialize through MessagePack directly, with the game's formatters.
			MessagePackSerializer.SetDefaultResolver(GeneratedFormatterResolver.Instance);

			var config = new DesertWarsConfig();
			var defs = Definitions.FromJson(Resources.Load<TextAsset>("defs").text);
			var sharedLogic = new SharedLogicCore(LoadProfile(), defs);
			// The shared logic's container already holds the modules and the definitions.
			var container = sharedLogic.Container;
			ContainerHolder.Container = container;

			var updateProvider = gameObject.AddComponent<UpdateProvider>();
			var sharedTime = new SharedTime(DateTime.UtcNow);
			var requestQueue = new RequestQueue(config.ServerUrl, LoadPlayerId(), updateProvider);
			var localization = new LocalizationData();
			var sprites = new SpritesDatabase();
			container.RegisterInstance(sharedLogic)
				.RegisterInstance(defs)
				.RegisterInstance(new DefinitionsContainer(defs))
				.RegisterInstance(config)
				.RegisterInstance<Config>(config)
				.RegisterInstance(updateProvider)
				.RegisterInstance(sharedTime)
				.RegisterInstance(requestQueue)
				.RegisterInstance(new CommandProcessor(sharedLogic, sharedTime, requestQueue))
				.RegisterInstance(localization)
				.RegisterInstance<ILocalization>(localization)
				.RegisterInstance(sprites)
				.RegisterInstance(new Rarity())
				.RegisterInstance(new QualitySettingsManager())
				.RegisterInstance(new GooglePlayLoginIntegration())
				.RegisterInstance(new AndroidNotifications());
			// The top bar's league and notifications, the names of a battle's players, the cameras
			// shown over the menu's.
			container.RegisterInstance(new HonorPointsCalculator(container.Resolve<DesertWarsLeaderboardModule>(), localization, sprites))
				.RegisterInstance(new DesertWarsNotificationsManager())
				.RegisterInstance(new NamesHolderRegistry())
				.RegisterInstance(new CameraStack());

			var gui = new GameObject("Gui").AddComponent<Gui>();
			// The screens' canvases scale with the screen (the battle results switch how).
			gui.Canvas.gameObject.AddComponent<CanvasScaler>();
			gui.PopUpCanvas.gameObject.AddComponent<CanvasScaler>();
			container.RegisterInstance(gui)
				.RegisterInstance(new DialogUtils(gui, localization))
				.RegisterInstance(new ChestAnimator(gui));
			// Ads: the rewarded videos and the interstitial forced on the battle results.
			container.RegisterInstance(new AdsManager());

			container.RegisterInstance(gameObject.AddComponent<StatisticsTracker>());
			var purchaser = gameObject.AddComponent<DesertWarsPurchaser>();
			// The chat, once ready, as its debug starter (ChatIniter) sets it up: the player in the main channel.
			var chat = gameObject.AddComponent<ChatClientUnity>();
			chat.OnInit += () => {
				chat.Init(container.Resolve<PlayerIdentity>().PlayerName, "localhost", 8001);
				chat.Connect("main", Guid.NewGuid());
			};
			// One server interface for the run: each battle's scene starts its server's numbering afresh.
			var serverInterface = gameObject.AddComponent<PhotonServerInterface>();
			SceneManager.activeSceneChanged += (previous, next) => serverInterface.ResetMessagesQueue();
			container.RegisterInstance(purchaser)
				.RegisterInstance<Purchaser>(purchaser)
				.RegisterInstance(gameObject.AddComponent<MenuInitializer>())
				.RegisterInstance(gameObject.AddComponent<LevelInitializer>())
				.RegisterInstance(chat)
				.RegisterInstance(gameObject.AddComponent<LootboxProbability>())
				.RegisterInstance(serverInterface)
				// The scene's loader of the saved sound and music levels.
				.RegisterInstance(FindObjectOfType<AudioMixerSettingsLoader>());
			// The scoreboard (which does not build itself up) and the battle's results, which the
			// menu's cars and screens read.
			var scoreboard = container.BuildUp(gameObject.AddComponent<ScoreboardStateHolder>());
			container.RegisterInstance(scoreboard)
				.RegisterInstance(gameObject.AddComponent<BattleResultsCollector>());
			// The scene's music of the menu and the battles, and the tuning of the cars' abilities.
			container.RegisterInstance(FindObjectOfType<MusicController>())
				.RegisterInstance(Resources.Load<CarsAbilitiesSettings>("CarsAbilitiesSettings"));

			SharedLogicCommand.MigrationModule.OnUserLogin();
		}

		private void Start() {
			// As MenuInitializer.GotoMainMenu shows the garage after a battle; at the start there is
			// no battle to tear down.
			var taskQueue = new TaskQueue();
			taskQueue.AddTask(new TaskShowLoadingScreen("Garage"));
			taskQueue.AddTask(new TaskLoadScene("main_menu_bg_new", false));
			taskQueue.AddTask(new TaskSetVisibilityByTag(true, "Garage"));
			taskQueue.AddTask(new TaskSetVisibilityByTag(true, "MenuBg"));
			taskQueue.AddTask(new TaskShowScreen<MainMenuScreen>(GuiScreenType.Screen));
			taskQueue.AddTask(new TaskShowScreen<PlayerStatsOverlay>(GuiScreenType.Overlay));
			taskQueue.AddTask(new TaskHideScreen<LoadingScreen>());
			taskQueue.OnQueueComplete = () => ContainerHolder.Container.Resolve<CommandProcessor>().SyncAllowed = true;
			taskQueue.RunQueue();
		}

		/// <summary>
		/// The profile saved on this device, or none for a new player.
		/// </summary>
		private static S.UserProfile LoadProfile() {
			var saved = PlayerPrefs.GetString(CommandProcessor.ProfilePrefsKey, string.Empty);
			return saved.Length == 0 ? null : Serializer.Deserialize<S.UserProfile>(Convert.FromBase64String(saved));
		}

		private static long LoadPlayerId() {
			var playerId = PlayerPrefs.GetString(PlayerIdPrefsKey, string.Empty);
			if (playerId.Length == 0) {
				playerId = new System.Random().Next(1, int.MaxValue).ToString();
				PlayerPrefs.SetString(PlayerIdPrefsKey, playerId);
			}
			return long.Parse(playerId);
		}
	}
}
