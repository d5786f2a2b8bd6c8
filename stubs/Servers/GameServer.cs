// Stand-in for the game's self-hosted Photon server with its per-mode plugins (TeamDeathmatchPlugin,
// GrabPointsPlugin, SurvivalPlugin): it takes the events the client raises in a room (event 11, a
// MessagePack DesertWarsClientMessage) from the Photon stand-in and answers with the event-10
// DesertWarsServerMessages the game modes wait for, numbered in order: the player's init and spawn,
// the bots of the room's presets, the skirmish, the preparation, the start, the pickables, the
// scoreboard after each death and pickup, the countdowns, and the finish at the frag or cube limit
// or at the end of the time. It runs on the game's frames and game time; it keeps one match, that
// of the room the client is in, and prints what happens in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DraviBex.SharedLogic.Modules;
using MessagePack;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace Servers
{
	public class GameServer : IDisposable
	{
		public const byte ClientMessageEvent = 11;
		public const byte ServerMessageEvent = 10;

		/// <summary>
		/// Seconds between the end of the skirmish and the start, as PrepareToStart gives them.
		/// </summary>
		public int StartMatchDelay = 3;

		/// <summary>
		/// Seconds of the countdowns: the last ones of a team deathmatch, and the one of a team that
		/// holds its cubes.
		/// </summary>
		public int CountdownSeconds = 10;

		/// <summary>
		/// Seconds before a taken pickable comes back in its place; at most MaxCubes cubes lie about.
		/// </summary>
		public float PickableRespawnSeconds = 10f;
		public int MaxCubes = 15;

		private const string PlayerStateKey = "PLAYER_STATE_";
		private readonly TextWriter _log;
		private Match _match;

		public GameServer(TextWriter log)
		{
			_log = log;
			PhotonNetwork.OnEventRaised = Receive;
			HeadlessPlayer.OnFrame += Tick;
		}

		public void Dispose()
		{
			PhotonNetwork.OnEventRaised = null;
			HeadlessPlayer.OnFrame -= Tick;
		}

		private enum Phase
		{
			Waiting,
			Skirmish,
			Preparing,
			Running,
			SuddenDeath,
			Finished
		}

		private class Unit
		{
			public int UnitId;
			public int ViewId;
			public string Name;
			public Team Team;
			public int Lives;
			public int Kills;
			public int Deaths;
			public readonly List<int> Items = new List<int>();
			public CarStateList Preset;
			public int SpawnPointIndex;
		}

		private class Match
		{
			public Room Room;
			public string Mode;
			public int TargetScore;
			public int SkirmishDuration;
			public int MatchDuration;
			public List<CarStateList> BotPresets = new List<CarStateList>();
			public readonly List<Unit> Units = new List<Unit>();
			public readonly List<DesertWarsServerMessage> Sent = new List<DesertWarsServerMessage>();
			public readonly List<KeyValuePair<float, SpawnPickable>> Respawns = new List<KeyValuePair<float, SpawnPickable>>();
			public readonly List<Unit> BotsToSpawn = new List<Unit>();
			public Phase Phase = Phase.Finished;
			public float PhaseEnds;
			public float CountdownEnds;
			public float NextTick;
			public Team CountingTeam;
			public bool CountdownStarted;
			public float NextCube;
			public int Cubes;
		}

		/// <summary>
		/// An event the client raised: only the client's messages (11) are for the game server.
		/// </summary>
		private void Receive(byte eventCode, object content, int senderId)
		{
			if (eventCode != ClientMessageEvent)
				return;
			var room = PhotonNetwork.room;
			string mode;
			if (room == null || !(room.CustomProperties.ContainsKey("Mode") && (mode = room.CustomProperties["Mode"] as string) != null))
				return;
			if (_match == null || !ReferenceEquals(_match.Room, room))
			{
				_match = new Match
				{
					Room = room,
					Mode = mode,
					TargetScore = Property(room, "TargetScore"),
					SkirmishDuration = Property(room, "SkirmishDuration"),
					MatchDuration = Property(room, "MatchDuration")
				};
				Print("room {0}: {1}, {2} s", room.Name, mode, _match.MatchDuration);
			}

			var message = MessagePackSerializer.Deserialize<DesertWarsClientMessage>((byte[])content);
			if (message.BotPresets != null)
				_match.BotPresets = message.BotPresets;
			if (message.PlayerCars != null)
				OnPlayerCars(senderId, message.PlayerCars);
			if (message.RegisterDeath != null)
				OnDeath(message.RegisterDeath);
			if (message.OnPickupItem != null)
				OnPickup(message.OnPickupItem);
			if (message.OnDropItem != null)
				OnDrop(message.OnDropItem);
			if (message.SyncClientState != null)
				Resend(message.SyncClientState.LastSerialNumber);
		}

		private static int Property(Room room, string key)
		{
			object value;
			return room.CustomProperties.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		private bool IsTeamDeathmatch
		{
			get { return _match.Mode == "TeamDeathmatch"; }
		}

		private bool IsGrabPoints
		{
			get { return _match.Mode == "GrabPoints"; }
		}

		/// <summary>
		/// A player (re)joins with the cars of the squad: a new one is put in the Alpha team with
		/// the bots of the presets around, and the match begins; one who comes back is told to
		/// resync.
		/// </summary>
		private void OnPlayerCars(int actor, CarState[] cars)
		{
			var player = _match.Units.FirstOrDefault(u => u.UnitId == actor && u.Preset == null);
			if (player != null)
			{
				Print("{0} rejoins", player.Name);
				Send(new DesertWarsServerMessage { Rejoin = new Rejoin() }, false);
				return;
			}
			var name = PhotonNetwork.playerName;
			player = new Unit { UnitId = actor, Name = string.IsNullOrEmpty(name) ? "player " + actor : name, Team = Team.Alpha, Lives = cars.Select(c => c.CarId).Distinct().Count() };
			_match.Units.Add(player);
			Send(new DesertWarsServerMessage { InitPlayer = new InitPlayer() });

			// The bots fill the other seats: the player's team gets one fewer.
			if (_match.Mode != "Survival")
			{
				var seats = TeamSeats();
				for (var i = 0; i < _match.BotPresets.Count; i++)
				{
					var team = i % 2 == 0 ? Team.Beta : Team.Alpha;
					var preset = _match.BotPresets[i];
					_match.BotsToSpawn.Add(new Unit
					{
						Name = "Bot " + (i + 1),
						Team = team,
						Lives = preset.CarStates.Select(c => c.CarId).Distinct().Count(),
						Preset = preset,
						SpawnPointIndex = seats[team]++
					});
				}
			}
			Send(new DesertWarsServerMessage { SpawnPlayer = new SpawnPlayer { PlayerId = actor, Team = player.Team, SpawnPointIndex = 0 } });
			Print("{0} spawns in team {1} ({2} lives)", player.Name, player.Team, player.Lives);
			// The others come a moment after, as the plugin answers the player's spawn.
			Enter(Phase.Waiting, 0.5f);
		}

		private Dictionary<Team, int> TeamSeats()
		{
			return new Dictionary<Team, int>
			{
				{ Team.Alpha, _match.Units.Count(u => u.Team == Team.Alpha) },
				{ Team.Beta, _match.Units.Count(u => u.Team == Team.Beta) }
			};
		}

		/// <summary>
		/// The bots, once the player is in: cars of the room's master, whose client drives them (the
		/// bot flag of their data says so), with views of its own (a unit id apart from the players'
		/// actor numbers); then the mode's limits, the scoreboard, and the skirmish.
		/// </summary>
		private void SpawnBots()
		{
			foreach (var bot in _match.BotsToSpawn)
			{
				var car = PhotonNetwork.Instantiate("Car", Vector3.zero, Quaternion.identity, 0, new object[]
				{
					MessagePackSerializer.Serialize(bot.Preset), (byte)bot.Team, bot.SpawnPointIndex, true, bot.Name
				});
				if (car == null)
					continue;
				bot.ViewId = bot.UnitId = car.GetComponent<PhotonView>().viewID;
				_match.Units.Add(bot);
				Print("{0} spawns in team {1} ({2}, {3} lives)", bot.Name, bot.Team, bot.Preset.CarStates[0].CarId, bot.Lives);
			}
			_match.BotsToSpawn.Clear();

			if (IsTeamDeathmatch)
			{
				// A team wins by taking every life of the other team.
				Send(new DesertWarsServerMessage
				{
					TeamDeathmatchInitialize = new TeamDeathmatchInitialize
					{
						MatchDuration = _match.MatchDuration * 1000L,
						MatchFragLimitAlpha = FragLimit(Team.Alpha),
						MatchFragLimitBeta = FragLimit(Team.Beta)
					}
				});
			}
			else if (IsGrabPoints)
			{
				Send(new DesertWarsServerMessage { GrabPointsInitialize = new GrabPointsInitialize { CubesLimit = _match.TargetScore } });
			}
			SendScoreboard();
			Send(new DesertWarsServerMessage { Skirmish = new Skirmish { WarmupDuration = _match.SkirmishDuration } });
			Enter(Phase.Skirmish, _match.SkirmishDuration);
		}

		/// <summary>
		/// The frags a team needs: every life of the other team.
		/// </summary>
		private int FragLimit(Team team)
		{
			return _match.Units.Where(u => u.Team != team).Sum(u => u.Lives);
		}

		private void Enter(Phase phase, float seconds)
		{
			_match.Phase = phase;
			_match.PhaseEnds = Time.time + seconds;
			_match.NextTick = Time.time;
		}

		/// <summary>
		/// The match's clock, each frame.
		/// </summary>
		private void Tick()
		{
			if (_match == null || _match.Phase == Phase.Finished)
				return;
			if (_match.Phase == Phase.Waiting && Time.time >= _match.PhaseEnds && PhotonNetwork.inRoom && ReferenceEquals(PhotonNetwork.room, _match.Room))
				SpawnBots();

			var now = Time.time;
			switch (_match.Phase)
			{
				case Phase.Skirmish:
					if (now >= _match.PhaseEnds)
					{
						Send(new DesertWarsServerMessage { PrepareToStart = new PrepareToStart { StartMatchDelay = StartMatchDelay } });
						Enter(Phase.Preparing, StartMatchDelay);
					}
					break;
				case Phase.Preparing:
					if (now >= _match.PhaseEnds)
						StartMatch();
					break;
				case Phase.Running:
				case Phase.SuddenDeath:
					RunMatch(now);
					break;
			}
		}

		private void StartMatch()
		{
			Send(new DesertWarsServerMessage { StartMatch = new StartMatch() });
			Enter(Phase.Running, _match.MatchDuration);
			Print("the match starts");
			if (IsGrabPoints)
			{
				_match.NextCube = Time.time;
			}
			else if (IsTeamDeathmatch)
			{
				// One of each pickable kind, on every place of that kind.
				foreach (PickableType type in new[] { PickableType.HealHalf, PickableType.DamageIncreace, PickableType.Barrier })
					Send(new DesertWarsServerMessage { SpawnPickable = new SpawnPickable { Type = type, Amount = 1, PickupSpawnpointId = -1 } });
			}
		}

		private void RunMatch(float now)
		{
			foreach (var respawn in _match.Respawns.Where(r => r.Key <= now).ToList())
			{
				_match.Respawns.Remove(respawn);
				Send(new DesertWarsServerMessage { SpawnPickable = respawn.Value });
			}

			if (IsGrabPoints)
			{
				if (now >= _match.NextCube && _match.Cubes < MaxCubes)
				{
					_match.NextCube = now + PickableRespawnSeconds;
					_match.Cubes++;
					Send(new DesertWarsServerMessage { SpawnPickable = new SpawnPickable { Type = PickableType.Health, Amount = 1, PickupSpawnpointId = 0 } });
				}
				// The countdown of the team that holds its cubes.
				if (_match.CountingTeam != Team.None && now >= _match.NextTick)
				{
					var left = Mathf.CeilToInt(_match.CountdownEnds - now);
					if (left <= 0)
					{
						Finish(_match.CountingTeam);
						return;
					}
					Send(new DesertWarsServerMessage { CountdownTick = new CountdownTick { Time = left, Team = _match.CountingTeam } });
					_match.NextTick += 1f;
				}
				// At the end of the time, the team with more cubes.
				if (now >= _match.PhaseEnds && _match.CountingTeam == Team.None && _match.Phase == Phase.Running)
					EndOfTime();
				return;
			}

			if (!IsTeamDeathmatch || _match.Phase != Phase.Running)
				return;
			var remaining = _match.PhaseEnds - now;
			if (remaining <= CountdownSeconds && now >= _match.NextTick)
			{
				if (!_match.CountdownStarted)
				{
					_match.CountdownStarted = true;
					Send(new DesertWarsServerMessage { CountdownStart = new CountdownStart { Team = Leader() } });
					_match.NextTick = now;
				}
				var left = Mathf.CeilToInt(remaining);
				if (left <= 0)
				{
					EndOfTime();
					return;
				}
				Send(new DesertWarsServerMessage { CountdownTick = new CountdownTick { Time = left, Team = Leader() } });
				_match.NextTick += 1f;
			}
		}

		/// <summary>
		/// The time is up: the leading team wins; on a tie, the next frag (or cube) decides.
		/// </summary>
		private void EndOfTime()
		{
			var leader = Leader();
			if (leader != Team.None)
			{
				Finish(leader);
				return;
			}
			Send(new DesertWarsServerMessage { SuddenDeath = new SuddenDeath() });
			_match.Phase = Phase.SuddenDeath;
			Print("time is up, the score is tied: sudden death");
		}

		private Team Leader()
		{
			int alpha = Score(Team.Alpha), beta = Score(Team.Beta);
			return alpha > beta ? Team.Alpha : beta > alpha ? Team.Beta : Team.None;
		}

		private int Score(Team team)
		{
			var members = _match.Units.Where(u => u.Team == team);
			return IsGrabPoints ? members.Sum(u => u.Items.Count) : members.Sum(u => u.Kills);
		}

		/// <summary>
		/// The unit a car's view belongs to: a bot by its view, a player by the owner of the view's
		/// player state in the room; a car the client made itself (a survival wave's) becomes an
		/// enemy bot of the match, which survival's scoreboard does not list.
		/// </summary>
		private Unit UnitOf(int viewId)
		{
			var unit = _match.Units.FirstOrDefault(u => u.ViewId == viewId && u.Preset != null);
			if (unit != null)
				return unit;
			object value;
			var state = _match.Room.CustomProperties.TryGetValue(PlayerStateKey + viewId, out value) ? value as PlayerState : null;
			if (state != null)
			{
				unit = _match.Units.FirstOrDefault(u => u.UnitId == state.Owner && u.Preset == null);
				if (unit != null)
				{
					unit.ViewId = viewId;
					return unit;
				}
			}
			unit = new Unit { UnitId = viewId, ViewId = viewId, Name = "Bot " + viewId, Team = Team.Beta, Lives = 1, Preset = new CarStateList() };
			// The waves come and go without end: survival's scoreboard lists the players alone.
			if (_match.Mode != "Survival")
				_match.Units.Add(unit);
			return unit;
		}

		private void OnDeath(RegisterDeath death)
		{
			if (_match.Phase != Phase.Running && _match.Phase != Phase.SuddenDeath)
				return;
			var victim = UnitOf(death.VictimId);
			var killer = UnitOf(death.KillerId);
			victim.Deaths++;
			if (killer != victim)
				killer.Kills++;
			Print("{0} destroys {1} ({2} lives left); Alpha {3} : Beta {4}", killer.Name, victim.Name, Math.Max(victim.Lives - victim.Deaths, 0), Score(Team.Alpha), Score(Team.Beta));
			SendScoreboard();

			if (!IsTeamDeathmatch)
				return;
			if (_match.Phase == Phase.SuddenDeath && killer != victim)
			{
				Finish(killer.Team);
				return;
			}
			foreach (var team in new[] { Team.Alpha, Team.Beta })
			{
				if (Score(team) >= FragLimit(team))
				{
					Finish(team);
					return;
				}
			}
		}

		private void OnPickup(PickupItemEvent pickup)
		{
			if (_match.Phase != Phase.Running && _match.Phase != Phase.SuddenDeath)
				return;
			var unit = UnitOf(pickup.PlayerPhotonViewId);
			Print("{0} picks up {1}", unit.Name, pickup.PickableType);
			if (IsGrabPoints)
			{
				if (!unit.Items.Contains(pickup.ItemId))
					unit.Items.Add(pickup.ItemId);
				SendScoreboard();
				if (_match.Phase == Phase.SuddenDeath)
					Finish(unit.Team);
				else
					UpdateCubesCountdown();
				return;
			}
			SendScoreboard();
			if (pickup.PickupSpawnpointId >= 0)
			{
				_match.Respawns.Add(new KeyValuePair<float, SpawnPickable>(Time.time + PickableRespawnSeconds,
					new SpawnPickable { Type = pickup.PickableType, Amount = 1, PickupSpawnpointId = pickup.PickupSpawnpointId }));
			}
		}

		/// <summary>
		/// A carried cube falls: nobody holds it any more.
		/// </summary>
		private void OnDrop(PickupItemEvent drop)
		{
			var holder = _match.Units.FirstOrDefault(u => u.Items.Contains(drop.ItemId));
			if (holder == null)
				return;
			holder.Items.Remove(drop.ItemId);
			Print("{0} drops a cube", holder.Name);
			SendScoreboard();
			UpdateCubesCountdown();
		}

		/// <summary>
		/// A team that holds as many cubes as the limit wins at the end of a countdown, which stops
		/// when it holds fewer.
		/// </summary>
		private void UpdateCubesCountdown()
		{
			var holding = new[] { Team.Alpha, Team.Beta }.FirstOrDefault(t => Score(t) >= _match.TargetScore);
			if (holding == _match.CountingTeam)
				return;
			if (_match.CountingTeam != Team.None)
			{
				Send(new DesertWarsServerMessage { CountdownCancel = new CountdownCancel() });
				Print("team {0}'s countdown stops", _match.CountingTeam);
			}
			_match.CountingTeam = holding;
			if (holding != Team.None)
			{
				Send(new DesertWarsServerMessage { CountdownStart = new CountdownStart { Team = holding } });
				_match.CountdownEnds = Time.time + CountdownSeconds;
				_match.NextTick = Time.time;
				Print("team {0} holds {1} cubes: countdown", holding, Score(holding));
			}
		}

		private void Finish(Team winner)
		{
			SendScoreboard();
			Send(new DesertWarsServerMessage { FinishMatch = new FinishMatch { Winner = winner, GiveRevenue = true } });
			_match.Phase = Phase.Finished;
			Print("the match ends: team {0} wins, Alpha {1} : Beta {2}", winner, Score(Team.Alpha), Score(Team.Beta));
		}

		private void SendScoreboard()
		{
			Send(new DesertWarsServerMessage
			{
				ScoreboardState = new ScoreboardState
				{
					Players = _match.Units.Select(u => new ScoreboardPlayerState
					{
						UnitId = u.UnitId,
						Team = u.Team,
						Kills = u.Kills,
						Deaths = u.Deaths,
						Items = new List<int>(u.Items)
					}).ToList(),
					AlphaScore = Score(Team.Alpha),
					BetaScore = Score(Team.Beta)
				}
			});
		}

		/// <summary>
		/// Numbers the message (or leaves it unordered, 0) and sends it to the client.
		/// </summary>
		private void Send(DesertWarsServerMessage message, bool ordered = true)
		{
			if (ordered)
			{
				_match.Sent.Add(message);
				message.SerialNumber = _match.Sent.Count;
			}
			PhotonNetwork.DeliverEvent(ServerMessageEvent, new Dictionary<byte, object> { { 0, MessagePackSerializer.Serialize(message) } });
		}

		/// <summary>
		/// A client back in the room gets again what it missed, from the number it waits for.
		/// </summary>
		private void Resend(int from)
		{
			for (var i = Math.Max(from, 1); i <= _match.Sent.Count; i++)
				PhotonNetwork.DeliverEvent(ServerMessageEvent, new Dictionary<byte, object> { { 0, MessagePackSerializer.Serialize(_match.Sent[i - 1]) } });
			Print("resends messages {0} to {1}", from, _match.Sent.Count);
		}

		private void Print(string format, params object[] args)
		{
			_log.WriteLine("Game server: " + string.Format(format, args));
		}
	}
}
