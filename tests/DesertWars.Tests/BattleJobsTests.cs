using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DraviBex.SharedLogic.Modules;
using DesertWars.Matchmaker;
using DraviBex.MatchmakerShared;
using DraviBex.SharedLogicClient;
using Host;
using MessagePack;
using S;
using Servers;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DesertWars.Tests
{
	/// <summary>
	/// The battle's jobs, each played from the start class as the host starts the game,
	/// against the game server's and the matchmaker's stand-ins, which each test starts anew.
	/// </summary>
	[Collection(GameCollection.Name)]
	public class BattleJobsTests : IDisposable
	{
		private readonly StringWriter _log = new StringWriter();
		private readonly TextWriter _servers;
		private readonly MatchmakerServer _matchmaker;
		private readonly GameServer _gameServer;

		public BattleJobsTests()
		{
			_servers = TextWriter.Synchronized(_log);
			_matchmaker = new MatchmakerServer(GameSettings.MatchmakerUrl, _servers);
			_gameServer = new GameServer(_servers);
		}

		public void Dispose()
		{
			_gameServer.Dispose();
			_matchmaker.Dispose();
			// A battle left in the middle: its scene gone (while the game that played it is there),
			// out of its room, time back to its pace, the lobby's mode back to its default.
			foreach (var scene in SceneNames.Scenes)
				SceneManager.UnloadScene(scene);
			SceneManager.UnloadScene(Scenes.DebugScene);
			PhotonNetwork.Disconnect();
			Time.timeScale = 1f;
			GameModePicker.GameMode = GameMode.TeamDeathmatch;
		}

		/// <summary>
		/// What the servers printed so far.
		/// </summary>
		private string Servers
		{
			get
			{
				lock (_servers)
					return _log.ToString();
			}
		}

		private static int Count(string text, string pattern)
		{
			return Regex.Matches(text, pattern, RegexOptions.Multiline).Count;
		}

		/// <summary>
		/// Lets the game run until the servers print that, for at most the longest match.
		/// </summary>
		private void WaitFor(Game game, string text, int times = 1, int step = 5)
		{
			for (var seconds = 0; seconds < 300 && Count(Servers, Regex.Escape(text)) < times; seconds += step)
				game.Do("wait " + step);
			Assert.True(Count(Servers, Regex.Escape(text)) >= times, "the servers did not print \"" + text + "\" " + times + " times:\n" + Servers);
		}

		/// <summary>
		/// A saved player who has won as many battles.
		/// </summary>
		private static UserProfile Winner(int wins)
		{
			var saved = new Player();
			for (var i = 0; i < wins; i++)
			{
				saved.Run(new BattleResultsModule_RegisterResult
				{
					battleResult = new BattleResult { Victory = true, Destroyed = 3, BattleStarted = true, BattleFinished = true, GameMode = "TeamDeathmatch", ResultsOnCar = new Dictionary<string, BattleResult.CarStats>() }
				});
			}
			return saved.Core.UserProfile;
		}

		[Fact]
		public void ABattleStartsFromTheMenuWithThePlayerAndTheBots()
		{
			using (var game = new Game())
			{
				var battle = game.Do("click LevelInitializer.LoadLevel", "wait 5", "cars", "screens HUD");

				Assert.Contains("hosts match", Servers);
				Assert.Contains("the match starts", Servers);
				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): \\d+/1000 hp, alive", battle);
				Assert.Equal(2, Count(battle, "^Bot \\d \\(unit \\d+, Alpha"));
				Assert.Equal(3, Count(battle, "^Bot \\d \\(unit \\d+, Beta"));
				// A new player's bots: the enemies' deal two thirds of their damage, the allies' half as much again.
				Assert.All(CarScript.PlayersList.Where(c => c.Team == Team.Beta), c => Assert.Equal(1 / 1.5f, c.WeaponController.DamageKoeff, 3));
				Assert.All(CarScript.PlayersList.Where(c => c.Team == Team.Alpha && !c.IsMainPlayer), c => Assert.Equal(1.5f, c.WeaponController.DamageKoeff, 3));
				Assert.Contains("== HUD", battle);
				Assert.Contains("_statusLine: \"Destroy enemies to win\"", battle);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ATeamDeathmatchEndsWithItsResultRegisteredAndItsRewardsInTheGarage()
		{
			// One win before: the results screen shows from the second win on.
			using (var game = new Game(Winner(1)))
			{
				var money = game.Resolve<MoneyModule>();
				var soft = money.Ingame;
				var wins = game.Resolve<ExperienceModule>().MatchesWon;

				game.Do("click LevelInitializer.LoadLevel");
				WaitFor(game, "the match ends");
				var battle = game.Do("wait 15", "screens");

				Assert.Contains("the match ends: team Alpha wins", Servers);
				var rewards = game.Resolve<BattleResultsCollector>().BattleRewards;
				Assert.NotNull(rewards);
				Assert.Equal(wins + 1, game.Resolve<ExperienceModule>().MatchesWon);
				Assert.Equal(soft + rewards.InGame, money.Ingame);
				Assert.Contains("== MainMenuScreen", battle);
				Assert.Contains("== BattleResultsScreen", battle);
				Assert.Contains($"[money_soft][add_small] {money.Ingame} ", battle);
				Assert.Contains("_playerTeamScore: \"100\"", battle);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ASecondBattleInOneRunGetsItsOwnServerMessagesAndResults()
		{
			using (var game = new Game())
			{
				game.Do("click LevelInitializer.LoadLevel");
				WaitFor(game, "the match ends");
				game.Do("wait 15", "click LevelInitializer.LoadLevel");
				WaitFor(game, "the match starts", 2, 1);

				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): \\d+/1000 hp, alive", game.Do("cars"));
				WaitFor(game, "the match ends", 2);
				var results = game.Do("wait 15", "screens BattleResultsScreen");
				Assert.Contains("_playerTeamScore:", results);

				var closed = game.Do("click BattleResultsScreen.Close", "screens");
				Assert.DoesNotContain("== BattleResultsScreen", closed);
				Assert.Contains("== MainMenuScreen", closed);
				Assert.Null(game.Resolve<BattleResultsCollector>().PlayersResult);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ALostMatchEndsInDefeatWithItsResultRegistered()
		{
			using (var game = new Game(Winner(6)))
			{
				var wins = game.Resolve<ExperienceModule>().MatchesWon;
				PlayUntilDestroyed(game);
				WaitFor(game, "the match ends");
				var menu = game.Do("wait 15", "screens");

				Assert.Contains("the match ends: team Beta wins", Servers);
				Assert.False(game.Resolve<BattleResultsCollector>().BattleResult.Victory);
				Assert.Equal(wins, game.Resolve<ExperienceModule>().MatchesWon);
				Assert.Contains("== MainMenuScreen", menu);
				Assert.Equal("", game.Errors);
			}
		}

		/// <summary>
		/// A veteran's battle (no help for new players) up to the player's car destroyed: the player's
		/// team holds fire (the turrets off, as the debug scene's weapon switch does), so that the
		/// enemies destroy the player's car before its team wins; it drives from the skirmish on, as
		/// the idle are sent out of the battle.
		/// </summary>
		private string PlayUntilDestroyed(Game game)
		{
			game.Do("click LevelInitializer.LoadLevel", "wait 2", "click MatchStatisticScreen._skirmishButton", "press HUD.Throttle");
			foreach (var car in CarScript.PlayersList.Where(c => c.Team == Team.Alpha))
				car.WeaponController.enabled = false;
			// The drive buttons go while the match is prepared, and come back at its start.
			WaitFor(game, "the match starts", 1, 1);
			game.Do("press HUD.Throttle");
			WaitFor(game, "destroys player 1", 1, 1);
			return game.Do("wait 3", "cars", "screens RespawnScreen");
		}

		/// <summary>
		/// The index (as the host's commands count them) of the first pickable of that type lying
		/// about, as the host lists them after the cars.
		/// </summary>
		private static int Pickable(string cars, string type)
		{
			var match = Regex.Match(cars, "(?m)^PickupItem\\[(\\d+)\\]: " + type + "$");
			Assert.True(match.Success, "no " + type + " lies about:\n" + cars);
			return int.Parse(match.Groups[1].Value);
		}

		[Fact]
		public void TheRepairDamageAndBarrierPickablesAreTakenByDrivingIntoThem()
		{
			using (var game = new Game())
			{
				game.Do("click LevelInitializer.LoadLevel", "wait 8");
				// The turrets off from here on (as the debug scene's weapon switch does): only the
				// pickables change the player's car.
				foreach (var car in CarScript.PlayersList)
					car.WeaponController.enabled = false;
				var cars = game.Do("wait 2", "cars");
				var hitpoints = int.Parse(Regex.Match(cars, "(?m)^you \\(unit 1, Alpha, Sedan\\): (\\d+)/1000").Groups[1].Value);
				Assert.True(hitpoints < 1000);

				var repaired = game.Do($"trigger PickupItem[{Pickable(cars, "HealHalf")}] you", "cars");
				Assert.Contains("player 1 picks up HealHalf", Servers);
				Assert.Matches("(?m)^PickupItem\\[\\d+\\]: HealHalf, taken$", repaired);

				var boosted = game.Do($"trigger PickupItem[{Pickable(repaired, "DamageIncreace")}] you", "cars");
				Assert.Contains("player 1 picks up DamageIncreace", Servers);
				Assert.Matches("(?m)^PickupItem\\[\\d+\\]: DamageIncreace, taken$", boosted);

				var shielded = game.Do($"trigger PickupItem[{Pickable(boosted, "Barrier")}] you", "cars");
				Assert.Contains("player 1 picks up Barrier", Servers);
				// A twentieth of the car's hit points.
				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): \\d+/1000 hp \\+50 barrier, alive", shielded);
				Assert.Equal(3, game.Resolve<BattleResultsCollector>().BattleResult.Collected);

				// The places fill again a while after.
				var later = game.Do("wait 12", "cars");
				Assert.Matches("(?m)^PickupItem\\[\\d+\\]: HealHalf$", later);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void AGrabPointsMatchIsWonByHoldingTheCubes()
		{
			using (var game = new Game())
			{
				game.Do("mode GrabPoints", "click LevelInitializer.LoadLevel");
				WaitFor(game, "the match starts");
				// A cube falls every few seconds: the player drives into each.
				for (var i = 0; i < 60 && !Servers.Contains("cubes: countdown"); i++)
				{
					var cars = game.Do("wait 2", "cars");
					if (Regex.IsMatch(cars, "(?m)^PickupItem\\[\\d+\\]: Health$"))
						game.Do($"trigger PickupItem[{Pickable(cars, "Health")}] you");
				}
				Assert.Contains("team Alpha holds 7 cubes: countdown", Servers);
				Assert.Contains("_barrelCounterText: \"7\"", game.Do("screens HUD"));

				WaitFor(game, "the match ends");
				Assert.Contains("the match ends: team Alpha wins, Alpha 7 : Beta 0", Servers);
				Assert.True(game.Resolve<BattleResultsCollector>().BattleResult.Victory);
				Assert.Equal("GrabPoints", game.Resolve<BattleResultsCollector>().BattleResult.GameMode);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ThePlayerDrivesAndItsTurretFiresAtTheBotsWhichFireBack()
		{
			using (var game = new Game())
			{
				var cars = game.Do("click LevelInitializer.LoadLevel", "wait 5", "press HUD.Throttle", "press HUD.Left", "cars");

				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): .*, aims at Bot \\d and fires.*, throttle 1 steer -1$", cars);
				Assert.Matches("(?m)^Bot \\d \\(unit \\d+, Beta, \\w+\\): .*, aims at (you|Bot \\d) and fires", cars);

				var released = game.Do("release HUD.Left", "wait 20", "cars", "screens HUD");
				Assert.Matches("(?m)^you .*, throttle 1 steer 0$", released);
				// The Sedan's skill, charged by the damage it dealt, went off.
				Assert.Contains("carStatusText: \"DAMAGE BOOST!\"", released);
				Assert.Matches("player 1 destroys Bot \\d", Servers);
				Assert.Matches("(?m)^Bot \\d \\(unit \\d+, Beta, \\w+\\): 0/\\d+ hp, destroyed, 0 lives", released);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void RammingAnEnemyHeadOnDamagesIt()
		{
			using (var game = new Game())
			{
				game.Do("click LevelInitializer.LoadLevel", "wait 3");
				// The player's turret off: only the ram hurts the enemy.
				CarScript.Player.WeaponController.enabled = false;
				var enemy = CarScript.PlayersList.First(c => c.Team == Team.Beta);
				var hitpoints = enemy.damageable.hitpoints;

				game.Do($"ram you {enemy.UnitId} 30", "wait 1");

				// 30 m/s by a car of 1000 hit points (its coefficient 1000 / 200) with the ram factor 1: a
				// heavy hit, whose damage number drops on a curve of its own.
				Assert.InRange(hitpoints - enemy.damageable.hitpoints, 150f, hitpoints);
				Assert.Equal(1, game.Resolve<BattleResultsCollector>().BattleResult.RamStrikes);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void AGatlingFiresAtTheBotsAsTheCannonDoes()
		{
			using (var game = new Game())
			{
				// The Vulcan unlocked and put on the player's car in the garage.
				var money = game.Resolve<MoneyModule>();
				money.AddIngame(300);
				money.AddTokens("Vulcan", 10);
				SharedLogicCommand.WeaponsModule.UnlockWeapon("Vulcan");
				SharedLogicCommand.CarsModule.SetActiveWeapon("Vulcan", "Sedan");

				var cars = game.Do("click LevelInitializer.LoadLevel", "wait 5", "cars");
				Assert.Equal(DesertWars.F3DFXType.GATLING, CarScript.Player.WeaponController.WeaponDef.WeaponType);
				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): .*, aims at Bot \\d and fires", cars);

				WaitFor(game, "player 1 destroys Bot");
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void SurvivalSendsWaveAfterWaveOfBots()
		{
			using (var game = new Game())
			{
				game.Do("mode Survival", "click LevelInitializer.LoadLevel");
				WaitFor(game, "the match starts");
				var first = game.Do("wait 10", "cars", "screens HUD");
				Assert.Equal(2, Count(first, "^BOT_\\d+ \\(unit \\d+, Beta, \\): \\d+/\\d+ hp, alive"));
				// The bots' cannons at their full damage (the wave's multiplier 1).
				Assert.InRange(int.Parse(Regex.Match(first, "(?m)^you \\(unit 1, Alpha, Sedan\\): (\\d+)/1000").Groups[1].Value), 0, 900);
				Assert.Contains("_statusLine: \"Wave 1\"", first);

				WaitFor(game, "destroys Bot", 2);
				var second = game.Do("wait 20", "screens HUD", "cars");
				Assert.Contains("_statusLine: \"Wave 2\"", second);
				// The pickups of the wave before are gone: only this wave's lie about.
				Assert.Equal(Count(first, "^PickupItem"), Count(second, "^PickupItem"));
				// Past more kills than a team has seats on the scoreboard: the fourth wave's bots.
				WaitFor(game, "destroys Bot", 7);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void SurvivalEndsWhenThePlayersCarIsDestroyed()
		{
			// A veteran: the bots deal their full damage (a new player's car they never destroy).
			using (var game = new Game(Winner(6)))
			{
				var wins = game.Resolve<ExperienceModule>().MatchesWon;
				game.Do("mode Survival", "click LevelInitializer.LoadLevel");
				WaitFor(game, "the match starts", 1, 1);
				game.Do("press HUD.Throttle");
				WaitFor(game, "destroys player 1", 1, 1);
				var menu = game.Do("wait 15", "screens");

				Assert.Equal(wins, game.Resolve<ExperienceModule>().MatchesWon);
				Assert.Contains("== MainMenuScreen", menu);
				Assert.Contains("== BattleResultsScreen", menu);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ADroppedConnectionIsRejoinedAndTheMatchGoesOn()
		{
			using (var game = new Game())
			{
				game.Do("click LevelInitializer.LoadLevel", "wait 6");
				var room = PhotonNetwork.room.Name;

				game.Do("drop", "wait 3");

				Assert.True(PhotonNetwork.inRoom);
				Assert.Equal(room, PhotonNetwork.room.Name);
				Assert.Contains("player 1 rejoins", Servers);
				Assert.Contains("resends messages", Servers);
				Assert.DoesNotContain("== GenericMessageBoxScreen", game.Screens());
				WaitFor(game, "the match ends");
				// The game says so when its connection fails.
				Assert.Equal("Error: OnConnectionFail", game.Errors.Trim());
			}
		}

		[Fact]
		public void ServerMessagesThatArriveOutOfOrderAreAppliedInTheirOrder()
		{
			using (var game = new Game())
			{
				game.Do("click LevelInitializer.LoadLevel", "wait 3");
				var server = game.Resolve<PhotonServerInterface>();
				var applied = new List<int>();
				server.OnServerMessage += message => applied.Add(message.SerialNumber);
				var next = server.NextSerialNumber;

				// Three scoreboards, the network delivering the last two first, each in reverse.
				foreach (var serial in new[] { next + 2, next + 1, next })
				{
					var message = new DesertWarsServerMessage { SerialNumber = serial, ScoreboardState = new ScoreboardState { Players = new List<ScoreboardPlayerState>() } };
					PhotonNetwork.DeliverEvent(PhotonServerInterface.PhotonServerMessageID, new Dictionary<byte, object> { { 0, MessagePackSerializer.Serialize(message) } });
				}
				game.Do("wait 0.1");

				Assert.Equal(new[] { next, next + 1, next + 2 }, applied.Take(3));
				Assert.Equal(next + 3, server.NextSerialNumber);
			}
		}

		[Fact]
		public void APlayerToldToJoinAMatchAsksForItsHostsRoom()
		{
			using (var game = new Game())
			{
				// Another player of the same tier registered first, and hosts the match.
				var address = GameSettings.MatchmakerUrl.Split(':');
				using (var other = MatchmakerClientFactory.CreateTcp<DesertWarsMatchmakerRequest, DesertWarsMatch, MatchingStats>(address[0], int.Parse(address[1])))
				{
					other.OnHostMatch += match => true;
					game.Do("wait 1");
					other.Register(new ClientMatchmakerRegister<DesertWarsMatchmakerRequest>
					{
						MatchParams = new DesertWarsMatchmakerRequest { PlayerId = 1, Tier = game.Resolve<ExperienceModule>().Tier }
					});
					WaitFor(game, "is ready", 1, 1);

					game.Do("click LevelInitializer.LoadLevel", "wait 5");

					Assert.Matches("player \\S+ joins match", Servers);
					// The host's room is on its own machine: the join fails here, and no room of
					// the player's own is made.
					Assert.DoesNotContain("Game server: room", Servers);
					Assert.False(PhotonNetwork.inRoom);
				}
			}
		}

		[Fact]
		public void TheTutorialMissionIsFinishedByDestroyingItsTarget()
		{
			using (var game = new Game())
			{
				var mission = game.Do("mode TutorialMission", "click LevelInitializer.LoadLevel", "wait 2", "cars", "screens HUDMessage");
				Assert.Matches("(?m)^you \\(unit 1, Alpha, \\w*\\): 1000/1000 hp, alive", mission);
				Assert.Matches("(?m)^BOT_\\d+ \\(unit \\d+, Beta, \\w*\\): \\d+/1000 hp, alive", mission);
				Assert.Contains("_bigText: \"Destroy the target!\"", mission);

				var menu = game.Do("wait 30", "cars", "screens");
				Assert.True(game.Resolve<TutorialModule>().TutorialMissionFinished);
				Assert.Contains("no cars", menu);
				Assert.Contains("== MainMenuScreen", menu);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void TheDebugSceneSpawnsFrozenBotsForThePlayerToDestroy()
		{
			using (var game = new Game())
			{
				var alone = game.Do($"click LevelInitializer.LoadLevel {Scenes.DebugScene}", "wait 2", "cars");
				Assert.Matches("(?m)^you \\(unit \\d+, Alpha, \\w*\\): 1000/1000 hp, alive", alone);
				Assert.DoesNotContain("BOT_", alone);

				var setup = game.Do("gui DebugGameMode Setup 1", "wait 1", "cars");
				Assert.Equal(2, Count(setup, "^BOT_\\d+ \\(unit \\d+, Beta, \\w*\\): \\d+/1000 hp, alive"));
				// The debug scene's car is none of the squad's: its ram counts all the same.
				var rammed = game.Do($"ram you {CarScript.PlayersList.First(c => c.Team == Team.Beta).UnitId} 30");
				Assert.DoesNotContain("! ", rammed);
				Assert.Equal(1, game.Resolve<BattleResultsCollector>().BattleResult.RamStrikes);

				var destroyed = game.Do("wait 90", "cars");
				Assert.Equal(2, Count(destroyed, "^BOT_\\d+ \\(unit \\d+, Beta, \\w*\\): 0/1000 hp, destroyed"));
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ADestroyedCarTakesItsFirstRespawnFree()
		{
			using (var game = new Game(Winner(6)))
			{
				var destroyed = PlayUntilDestroyed(game);
				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): 0/1000 hp, destroyed, 0 lives", destroyed);
				Assert.Contains("_respawnPrice: \"Respawn for 0 [money_hard]\"", destroyed);

				var respawned = game.Do("click RespawnCarItem[0]._respawnNowBtn", "cars", "screens RespawnScreen");

				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): \\d+/1000 hp, alive", respawned);
				Assert.DoesNotContain("== RespawnScreen", respawned);
				Assert.True(game.Resolve<TutorialModule>().FreeBuyBackUsed);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void APaidRespawnIsRefusedWithoutTheCrystalsAndTakenWithThem()
		{
			using (var game = new Game(Winner(6)))
			{
				// A player past the tutorial, whose free respawn is used.
				SharedLogicCommand.TutorialModule.SetTutorialMissionFinished();
				SharedLogicCommand.TutorialModule.SetFreeBuyBackUsed();
				var price = game.Resolve<DraviBex.SharedLogic.Definitions>().CarDefDict["Sedan"].RespawnPrice;
				var money = game.Resolve<MoneyModule>();
				Assert.Equal(0, money.Real);

				var destroyed = PlayUntilDestroyed(game);
				Assert.Contains($"_respawnPrice: \"Respawn for {price} [money_hard]\"", destroyed);

				var refused = game.Do("click RespawnCarItem[0]._respawnNowBtn", "cars");
				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): \\d+/1000 hp, destroyed", refused);

				money.AddReal(price);
				var respawned = game.Do("click RespawnCarItem[0]._respawnNowBtn", "cars");

				Assert.Equal(0, money.Real);
				// Back with the invincibility of a respawn.
				Assert.Matches("(?m)^you \\(unit 1, Alpha, Sedan\\): \\d+/1000 hp, alive, 0 lives.*effects.* Invincibility", respawned);
				Assert.Equal("", game.Errors);
			}
		}
	}
}
