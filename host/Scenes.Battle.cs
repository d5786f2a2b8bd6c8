// The host's part of the battle scenes and the prefabs a battle instantiates.
using System;
using System.Collections;
using System.Reflection;
using DesertWars;
using TMPro;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// A team's spawn places: a row across the arena, the teams facing each other this far
		/// apart, within the weapons' range.
		/// </summary>
		private static readonly int SpawnPointsPerTeam = TeamDeathmatchGameMode.MaxPlayers / 2;
		private const float TeamDistance = 40f;
		private const float SpawnSpacing = 6f;

		/// <summary>
		/// The pickables' places: one of each kind the modes spawn, in the middle of the arena.
		/// </summary>
		private static readonly PickableType[] PickablePlaces = { PickableType.Health, PickableType.HealHalf, PickableType.DamageIncreace, PickableType.Barrier };

		/// <summary>
		/// The scene of ConnectAndJoinDebugScene, which only a developer opens.
		/// </summary>
		public const string DebugScene = "DebugScene";

		private static void RegisterBattle()
		{
			// Every battle scene LevelInitializer picks holds the same parts.
			foreach (var scene in SceneNames.Scenes)
				SceneManager.RegisterScene(scene, BuildBattleScene);
			SceneManager.RegisterScene(DebugScene, BuildDebugScene);

			// The pickables the modes spawn, by the names GameModeBase gives them.
			Resources.RegisterPrefab("pickable_barrel", () => BuildPickable("pickable_barrel", PickableType.Health));
			Resources.RegisterPrefab("pickable_heal", () => BuildPickable("pickable_heal", PickableType.HealHalf));
			Resources.RegisterPrefab("pickable_damage", () => BuildPickable("pickable_damage", PickableType.DamageIncreace));
			Resources.RegisterPrefab("pickable_barrier", () => BuildPickable("pickable_barrier", PickableType.Barrier));

			// The battle's screens Gui makes from a prefab of the type's name.
			Resources.RegisterPrefab(typeof(HUD).Name, BuildHud);
			Resources.RegisterPrefab(typeof(RespawnScreen).Name, BuildRespawnScreen);
			Resources.RegisterPrefab(typeof(MatchStatisticScreen).Name, BuildMatchStatisticScreen);
			Resources.RegisterPrefab(typeof(BattleResultsScreen).Name, BuildBattleResultsScreen);
			// The match's end captions, whose animation the mode waits for.
			Resources.RegisterPrefab(typeof(VictoryScreen).Name, () => Screen<VictoryScreen>((screen, victory) => screen.AddComponent<Animator>()));
			Resources.RegisterPrefab(typeof(DefeatScreen).Name, () => Screen<DefeatScreen>((screen, defeat) => screen.AddComponent<Animator>()));
		}

		/// <summary>
		/// The music of the menu and of the battles, on the scene "Main".
		/// </summary>
		private static void BuildMusicController()
		{
			SceneObject(typeof(MusicController).Name, "Untagged", music =>
			{
				var controller = music.AddComponent<MusicController>();
				Set(controller, "_battleMusic", new[] { Child<AudioSource>(music, "BattleMusic0"), Child<AudioSource>(music, "BattleMusic1") });
			});
		}

		/// <summary>
		/// A screen's prefab with its component, its empty lists as a prefab holds them, then what
		/// the setup adds.
		/// </summary>
		private static GameObject Screen<T>(Action<GameObject, T> setup) where T : MonoBehaviour
		{
			var screen = new GameObject(typeof(T).Name);
			screen.AddComponent<RectTransform>();
			var component = screen.AddComponent<T>();
			EmptyLists(screen);
			setup(screen, component);
			UiObjects(screen);
			return screen;
		}

		/// <summary>
		/// The value of a component's field, private or not.
		/// </summary>
		private static T Field<T>(Component component, string name)
		{
			return (T)component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);
		}

		/// <summary>
		/// Every object of a piece of UI is laid out by a RectTransform; the fields that held an
		/// object's plain transform hold its RectTransform.
		/// </summary>
		private static void UiObjects(GameObject root)
		{
			var replaced = new System.Collections.Generic.Dictionary<Transform, Transform>();
			foreach (var transform in root.GetComponentsInChildren<Transform>(true))
			{
				if (!(transform is RectTransform))
					replaced[transform] = transform.gameObject.AddComponent<RectTransform>();
			}
			foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
				Repoint(component, component.GetType(), replaced, true);
		}

		/// <summary>
		/// Points the object's transform fields (and those of the plain objects its fields hold) at
		/// their replacements.
		/// </summary>
		private static void Repoint(object owner, Type type, System.Collections.Generic.Dictionary<Transform, Transform> replaced, bool nested)
		{
			for (; type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = field.GetValue(owner);
					Transform replacement;
					if (value is Transform && replaced.TryGetValue((Transform)value, out replacement))
						field.SetValue(owner, replacement);
					else if (nested && value != null && !(value is UnityEngine.Object) && field.FieldType.IsClass && field.FieldType.Namespace == typeof(HUD).Namespace)
						Repoint(value, value.GetType(), replaced, false);
				}
			}
		}

		/// <summary>
		/// Gives every serialized array or list of the object's components that is still null an
		/// empty one, as a scene or prefab holds them.
		/// </summary>
		private static void EmptyLists(GameObject gameObject)
		{
			foreach (var component in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
			{
				for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var serialized = !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
						if (!serialized || field.GetValue(component) != null)
							continue;
						if (field.FieldType.IsArray)
							field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
						else if (typeof(IList).IsAssignableFrom(field.FieldType) && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
							field.SetValue(component, Activator.CreateInstance(field.FieldType));
					}
				}
			}
		}

		/// <summary>
		/// The respawn screen with the row of the squad's cars, an item for each place of the squad.
		/// </summary>
		private static GameObject BuildRespawnScreen()
		{
			return Screen<RespawnScreen>((screen, respawn) =>
			{
				var cars = Child<RespawnCarsComponent>(screen, "RespawnCars");
				var items = new RespawnCarItem[MenuCarSlot.slots.Length];
				for (var i = 0; i < items.Length; i++)
				{
					items[i] = Child<RespawnCarItem>(cars.gameObject, "RespawnCarItem" + i);
					// The respawn button shows its sprite on its own image.
					var respawnNow = Field<Button>(items[i], "_respawnNowBtn");
					respawnNow.targetGraphic = respawnNow.gameObject.AddComponent<Image>();
				}
				Set(cars, "_items", items);
				Set(respawn, "_respawnCarsComponent", cars);
				// The paid respawn's button, on the object the screen shows and hides.
				Field<GameObject>(respawn, "_paidRespawnButton").AddComponent<Button>();
				EmptyLists(screen);
			});
		}

		/// <summary>
		/// The results after a battle: a score row for every seat of the two teams, the premium
		/// button that flashes.
		/// </summary>
		private static GameObject BuildBattleResultsScreen()
		{
			return Screen<BattleResultsScreen>((screen, results) =>
			{
				var scores = new ResultScoreItem[TeamDeathmatchGameMode.MaxPlayers];
				var rows = Child(screen, "Scores");
				for (var i = 0; i < scores.Length; i++)
					scores[i] = Child<ResultScoreItem>(rows, "Score" + i);
				Set(results, "_scores", scores);
				Field<GameObject>(results, "_getPremiumButton").AddComponent<Animator>();
				EmptyLists(screen);
			});
		}

		/// <summary>
		/// The scoreboard: the row it clones, and the two teams' lists it fills with three rows each.
		/// </summary>
		private static GameObject BuildMatchStatisticScreen()
		{
			return Screen<MatchStatisticScreen>((screen, statistic) =>
			{
				Set(statistic, "_playerStatsPrefab", Child<MatchPlayerStatistic>(screen, "PlayerStats"));
				Set(statistic, "_greenTeam", new MatchStatisticTeam { Container = Child(screen, "GreenTeam").transform, Members = new System.Collections.Generic.List<MatchPlayerStatistic>() });
				Set(statistic, "_redTeam", new MatchStatisticTeam { Container = Child(screen, "RedTeam").transform, Members = new System.Collections.Generic.List<MatchPlayerStatistic>() });
				EmptyLists(screen);
			});
		}

		/// <summary>
		/// The battle's HUD: its sprites, and the three places of each team's panel (icon, cubes,
		/// respawn timer).
		/// </summary>
		private static GameObject BuildHud()
		{
			return Screen<HUD>((screen, hud) =>
			{
				// Faded out at the match's end.
				screen.AddComponent<CanvasGroup>();
				// The panels the debug scene finds by name.
				Field<GameObject>(hud, "_skirmishPanel").name = "SkirmishPanel";
				Field<GameObject>(hud, "_grabPointsPanel").name = "GrabPointsPanel";
				hud.statsButton.name = "StatisticButton";
				// The drive buttons, shown together, each holding its axis at its value.
				foreach (var drive in new[] { "Throttle", "Brake", "Left", "Right" })
				{
					var button = Child<UnityStandardAssets.CrossPlatformInput.AxisTouchButton>(hud._movementButtons, drive);
					button.axisName = drive == "Throttle" || drive == "Brake" ? "Vertical" : "Horizontal";
					button.axisValue = drive == "Throttle" || drive == "Right" ? 1f : -1f;
					Set(hud, drive, button);
				}
				Set(hud, "_spritesDatabase", Resources.Load<SpriteAtlas>("hud"));
				Field<TMP_Text>(hud, "_inactivityText").fontSharedMaterial = Resources.Load<Material>("hud_inactivity");
				foreach (var side in new[] { "player", "enemy" })
				{
					var panel = Child(screen, side + "TeamPanel");
					var icons = new Image[SpawnPointsPerTeam];
					var cubes = new TextMeshProUGUI[SpawnPointsPerTeam];
					var timers = new CountdownTimer[SpawnPointsPerTeam];
					for (var i = 0; i < SpawnPointsPerTeam; i++)
					{
						icons[i] = Child<Image>(panel, "Icon" + i);
						cubes[i] = Child<TextMeshProUGUI>(panel, "Cubes" + i);
						timers[i] = Child<CountdownTimer>(panel, "RespawnTimer" + i);
					}
					var prefix = side == "player" ? "_playerTeam" : "_enemyTeam";
					Set(hud, prefix + "Icons", icons);
					Set(hud, prefix + "Cubes", cubes);
					Set(hud, prefix + "OnRespawn", timers);
				}
				EmptyLists(screen);
			});
		}

		/// <summary>
		/// A battle scene: the mode picker with a mode object for each mode (each with its Photon
		/// connection and matchmaker client, as GameModeBase finds them among its children), the
		/// tutorial mission, the teams' spawn points, the pickables' places, the battle camera, and
		/// last the installer that registers the scene's parts.
		/// </summary>
		private static void BuildBattleScene()
		{
			var cubeSpawnPoints = new CubeSpawnPoint[PickablePlaces.Length];
			SceneObject("Pickables", "Untagged", pickables =>
			{
				for (var i = 0; i < PickablePlaces.Length; i++)
				{
					cubeSpawnPoints[i] = Child<CubeSpawnPoint>(pickables, "Place" + i);
					cubeSpawnPoints[i].type = PickablePlaces[i];
					cubeSpawnPoints[i].transform.position = new Vector3((i - PickablePlaces.Length / 2) * SpawnSpacing, 0, TeamDistance / 2);
				}
			});

			var gameModes = SceneObject("GameModes", "Untagged", modes =>
			{
				var picker = modes.AddComponent<GameModePicker>();
				var teamDeathmatch = GameModeObject<TeamDeathmatchGameMode>(modes, cubeSpawnPoints);
				var grabPoints = GameModeObject<GrabPointsGameMode>(modes, cubeSpawnPoints);
				var survival = GameModeObject<SurvivalGameMode>(modes, cubeSpawnPoints);
				Set(picker, "gameModes", new GameModeBase[] { teamDeathmatch, grabPoints, survival });

				var tutorial = Child(modes, "TutorialMission");
				tutorial.SetActive(false);
				tutorial.AddComponent<ConnectAndJoinTutorial>();
				Set(picker, "tutorialGameMode", tutorial.AddComponent<TutorialGameMode>());
			});

			var spawnPoints = BuildSpawnPoints();
			BuildBattleCamera();
			SceneObject("Installer", "Untagged", installer =>
			{
				var component = installer.AddComponent<BattleSceneInstaller>();
				Set(component, "_spawnPoints", spawnPoints);
				Set(component, "_gameModes", gameModes);
			});
		}

		/// <summary>
		/// The debug scene: its mode and connection on one object, the spawn points and the camera.
		/// </summary>
		private static void BuildDebugScene()
		{
			var spawnPoints = BuildSpawnPoints();
			SceneObject("DebugGameMode", "Untagged", debug =>
			{
				debug.AddComponent<ConnectAndJoinDebugScene>();
				var mode = debug.AddComponent<DebugGameMode>();
				// A setup of two enemies to destroy in front of the player.
				mode.playerStawnPoint = spawnPoints.transform.GetChild(0);
				var targets = new System.Collections.Generic.List<BotSpawnPreset.PositionAndHealth>();
				for (var i = 0; i < 2; i++)
					targets.Add(new BotSpawnPreset.PositionAndHealth { point = spawnPoints.transform.GetChild(SpawnPointsPerTeam + i), health = 1f });
				mode.botSpawnPresets = new[] { new BotSpawnPreset { name = "Setup 1", spawnPoints = targets } };
			});
			BuildBattleCamera();
			SceneObject("Installer", "Untagged", installer =>
			{
				var component = installer.AddComponent<BattleSceneInstaller>();
				Set(component, "_spawnPoints", spawnPoints);
			});
		}

		/// <summary>
		/// A mode's object, off until the picker turns it on, with its connection to the game
		/// server beneath it.
		/// </summary>
		private static T GameModeObject<T>(GameObject modes, CubeSpawnPoint[] cubeSpawnPoints) where T : GameModeBase
		{
			var gameObject = Child(modes, typeof(T).Name);
			gameObject.SetActive(false);
			var mode = gameObject.AddComponent<T>();
			Set(mode, "_cubeSpawnPoints", cubeSpawnPoints);
			var connection = Child(gameObject, "Connection");
			connection.AddComponent<ConnectAndJoinToGrabPoints>();
			// The matchmaker's client is internal to the game: named as the scene names it.
			connection.AddComponent(typeof(GameModeBase).Assembly.GetType("DesertWars.MatchmakerClient", true));
			return mode;
		}

		private static SpawnPoints BuildSpawnPoints()
		{
			SpawnPoints spawnPoints = null;
			SceneObject("SpawnPoints", "Untagged", points =>
			{
				spawnPoints = points.AddComponent<SpawnPoints>();
				spawnPoints.ForceFields = new SpawnForceField[0];
				foreach (var team in new[] { Team.Alpha, Team.Beta })
				{
					for (var i = 0; i < SpawnPointsPerTeam; i++)
					{
						var point = Child<SpawnPoint>(points, team + "Spawn" + i);
						point.Team = team;
						var z = team == Team.Alpha ? 0f : TeamDistance;
						point.transform.position = new Vector3((i - SpawnPointsPerTeam / 2) * SpawnSpacing, 0, z);
						point.transform.rotation = Quaternion.Euler(0, team == Team.Alpha ? 0 : 180, 0);
					}
				}
			});
			return spawnPoints;
		}

		/// <summary>
		/// The camera that follows the player's car, found by its tag, with its shakes (at random and
		/// at a crash) and speed effects.
		/// </summary>
		private static void BuildBattleCamera()
		{
			SceneObject("CameraController", "CameraController", controller =>
			{
				controller.AddComponent<EVP.VehicleCameraController>();
				var camera = Child<Camera>(controller, "Camera");
				camera.gameObject.AddComponent<CameraShakeRandom>();
				camera.gameObject.AddComponent<CameraShake>();
				Set(camera.gameObject.AddComponent<CameraSpeedEffects>(), "_camera", camera);
			});
		}

		/// <summary>
		/// What the car needs in a battle beyond the menu: the view that syncs its body, its exhaust
		/// smoke and lights, and the widgets the HUD shows over it (health bar, target marker,
		/// offscreen indicator).
		/// </summary>
		private static void FitCarForBattle(GameObject car)
		{
			car.AddComponent<RigidbodyView>();
			Child<CarSmokeScript>(car, "Smoke");
			Child<CarFlaresScript>(car, "Flares");
			var script = car.GetComponent<CarScript>();
			Set(script, "_healthbarSpawner", Widget(car, "HealthbarSpawner", typeof(HealthBar)));
			Set(script, "_targetMarkerSpawner", Widget(car, "TargetMarkerSpawner", null));
			Set(script, "_targetOffscreenIndicatorSpawner", Widget(car, "OffscreenIndicatorSpawner", typeof(OffscreenIndicator)));
			Set(script, "_wheelColliders", car.GetComponentsInChildren<WheelCollider>(true));
			// The hexagons that show the car's invincibility after a respawn come in and go out.
			var invincibility = Field<Animation>(script, "_invAnim");
			invincibility.AddClip(new AnimationClip(), "animation_hexagon_in");
			invincibility.AddClip(new AnimationClip(), "animation_hexagon_out");
			// The debris that a crash throws about, in one burst.
			var debris = Field<Transform>(car.GetComponent<CarCollisionScript>(), "_collisionEffect").gameObject.AddComponent<ParticleSystem>();
			debris.emission.SetBurst(0, new ParticleSystem.Burst());
			EmptyLists(car);
		}

		private static Widget3dSpawner Widget(GameObject car, string name, System.Type widget)
		{
			var spawner = Child<Widget3dSpawner>(car, name);
			var prefab = new GameObject(widget != null ? widget.Name : "TargetMarker");
			prefab.AddComponent<RectTransform>();
			prefab.AddComponent<AlignToWorldObject>();
			if (widget != null)
				prefab.AddComponent(widget);
			EmptyLists(prefab);
			UiObjects(prefab);
			Set(spawner, "_widgetPrefab", prefab);
			return spawner;
		}

		/// <summary>
		/// A pickable: a scene object of the network with its body, its model and its trigger.
		/// </summary>
		private static GameObject BuildPickable(string name, PickableType type)
		{
			var pickable = new GameObject(name);
			pickable.AddComponent<PhotonView>();
			pickable.AddComponent<Rigidbody>();
			pickable.AddComponent<PickupItem>()._pickableType = type;
			return pickable;
		}
	}
}
