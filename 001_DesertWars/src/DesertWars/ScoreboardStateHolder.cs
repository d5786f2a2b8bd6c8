/*
 * Holds the latest ScoreboardState sent by the server and answers per-unit and per-team queries
 * about it. OnServerMessage is subscribed in Start. When a message carries a scoreboard, it
 * replaces the stored state, splits the players into the local player's team and the other team in
 * fixed-size arrays, and then raises OnUpdateState. The queries scan the Players list in order.
 * Before the first scoreboard arrives, _scoreboardState is null; PlayersCount, GetTeamItemsCount
 * and the per-unit Get methods return 0 or Team.None in that case.
 */
using System;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class ScoreboardStateHolder : MonoBehaviour
    {
        /// <summary>
        /// Filled by the UnityDI container. Start and OnDestroy use it, so it must be set before
        /// Start runs.
        /// </summary>
        [Dependency]private PhotonServerInterface _photonServerInterface;

        public int WaveCount;
        
        private ScoreboardState _scoreboardState;

        /// <summary>
        /// The empty-lambda initializer lets OnUpdateRaw() be invoked without subscribers.
        /// </summary>
        event Action OnUpdateRaw = () => { };

        public ScoreboardState State
        {
            get { return _scoreboardState; }
        }

        public event Action OnUpdateState
        {
            add
            {
                OnUpdateRaw += value;
            }
            remove
            {
                OnUpdateRaw -= value;
            }
        }

        /// <summary>
        /// Each side has half of MaxPlayers slots. A side with more players than that keeps only
        /// the first ones that fit.
        /// </summary>
        public ScoreboardPlayerState[] PlayerTeamStates = new ScoreboardPlayerState[TeamDeathmatchGameMode.MaxPlayers/2];
        public ScoreboardPlayerState[] EnemyTeamStates = new ScoreboardPlayerState[TeamDeathmatchGameMode.MaxPlayers/2];

        private void Start()
        {
            _photonServerInterface.OnServerMessage += OnServerMessage;
        }

        private void OnDestroy()
        {
            _photonServerInterface.OnServerMessage -= OnServerMessage;
        }

        private void OnServerMessage(DesertWarsServerMessage message)
        {
            if (message.ScoreboardState != null)
            {
                _scoreboardState = message.ScoreboardState;

                // Both arrays are cleared first, so slots filled from an earlier, larger
                // scoreboard do not linger.
                for (int i = 0; i < TeamDeathmatchGameMode.MaxPlayers/2; i++)
                {
                    PlayerTeamStates[i] = null;
                    EnemyTeamStates[i] = null;
                }

                int k = 0;
                int j = 0;
                // List order is kept. For example, with 4 slots per side and a list of three
                // local-team players and two others, PlayerTeamStates gets three entries then one
                // null, and EnemyTeamStates gets two entries then two nulls.
                for (int i = 0; i < State.Players.Count; i++)
                {
                    var playerState = State.Players[i];
                    // Any team that differs from the local player's team, including Team.None, is
                    // placed in the enemy array.
                    if (playerState.Team == PhotonNetwork.player.GetTeam())
                    {
                        if (k < PlayerTeamStates.Length)
                            PlayerTeamStates[k++] = playerState;
                    }
                    else
                    {
                        if (j < EnemyTeamStates.Length)
                            EnemyTeamStates[j++] = playerState;
                    }
                }

                // Raised only after both arrays hold the new state.
                OnUpdateRaw();
            }
        }

        public int PlayersCount
        {
            get { return _scoreboardState == null ? 0 : _scoreboardState.Players.Count; }
        }

        /// <summary>
        /// Returns true when the unit has at least one kill and no player on its team has more. A
        /// tie still counts as most: with kills of 3 against teammates at 3 and 2, the result is
        /// true.
        /// </summary>
        public bool IsMostFrags(int unitId)
        {
            var state = GetByUnitId(unitId);
            var frags = state.Kills;
            if (frags == 0)
            {
                return false;
            }
            foreach (var item in _scoreboardState.Players)
            {
                if (state.Team != item.Team)
                {
                    continue;
                }
                if (item.Kills > frags)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same rule as IsMostFrags, but counts picked-up items (Items.Count) instead of
        /// kills.
        /// </summary>
        public bool IsMostPickups(int unitId)
        {
            var state = GetByUnitId(unitId);
            var score = state.Items.Count;
            if (score == 0)
            {
                return false;
            }
            foreach (var item in _scoreboardState.Players)
            {
                if (state.Team != item.Team)
                {
                    continue;
                }
                if (item.Items.Count > score)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first player whose UnitId matches, or null when there is no match.
        /// </summary>
        public ScoreboardPlayerState GetByUnitId(int unitId)
        {
            ScoreboardPlayerState playerState = null;
            foreach (var item in _scoreboardState.Players)
            {
                if (item.UnitId == unitId)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// GetFrags, GetDeaths, GetScore and GetTeam all return 0 or Team.None both when no
        /// scoreboard has arrived and when the unit is not listed.
        /// </summary>
        public int GetFrags(int unitId)
        {
            if (_scoreboardState == null)
            {
                return 0;
            }
            var playerState = GetByUnitId(unitId);
            return playerState == null ? 0 : playerState.Kills;
        }

        public int GetDeaths(int unitId)
        {
            if (_scoreboardState == null)
            {
                return 0;
            }
            var playerState = GetByUnitId(unitId);
            return playerState == null ? 0 : playerState.Deaths;
        }

        public int GetScore(int unitId)
        {
            if (_scoreboardState == null)
            {
                return 0;
            }
            var playerState = GetByUnitId(unitId);
            return playerState == null ? 0 : playerState.Items.Count;
        }

        public Team GetTeam(int unitId)
        {
            if (_scoreboardState == null)
            {
                return Team.None;
            }
            var playerState = GetByUnitId(unitId);
            return playerState == null ? Team.None : playerState.Team;
        }

        /// <summary>
        /// Adds up the Kills of every listed player on the given team.
        /// </summary>
        public int GetTeamFrags(Team team)
        {
            int result = 0;
            foreach (var item in _scoreboardState.Players)
            {
                    if (item.Team == team)
                    {
                        result += item.Kills;
                    }
            }
            return result;
        }

        public int GetTeamItemsCount(Team team)
        {
            int result = 0;
            if (_scoreboardState == null)
            {
                return 0;
            }

            foreach (var item in _scoreboardState.Players)
            {
                if (item.Team == team)
                {
                    result += item.Items.Count;
                }
            }

            return result;
        }

        /// <summary>
        /// TeamDeathmatch scores teams by kills, and every other mode scores them by items
        /// collected.
        /// </summary>
        public int GetTeamScore(Team team)
        {
            if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
                return GetTeamFrags(team);
            else
                return GetTeamItemsCount(team);
        }

        /// <summary>
        /// The local player wins only if its team matches GetWinner, so a tie (Team.None) counts as
        /// a win only for a player whose team is Team.None.
        /// </summary>
        public bool IsPlayerTeamWon()
        {
            var player = PhotonNetwork.player;
            return player.GetTeam() == GetWinner();
        }

        /// <summary>
        /// Compares the server-sent AlphaScore and BetaScore, not GetTeamScore. For example, 5 to 3
        /// gives Alpha, 3 to 5 gives Beta, and 4 to 4 gives Team.None.
        /// </summary>
        private Team GetWinner()
        {
            return _scoreboardState.AlphaScore > _scoreboardState.BetaScore
                ? Team.Alpha
                : _scoreboardState.BetaScore > _scoreboardState.AlphaScore ? Team.Beta : Team.None;
        }
    }
}
