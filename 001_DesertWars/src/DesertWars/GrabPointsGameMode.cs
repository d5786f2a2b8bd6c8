/*
 * Runs the cube-collecting match mode on top of GameModeBase. Base-class state handlers are
 * overridden to update the HUD status and big-text messages. Only the master client spawns pickup
 * items, placing them at cube spawn points in round-robin order. The cube target starts at 7 and
 * is replaced by the server's CubesLimit when a GrabPointsInitialize message arrives, so status
 * texts built after that show the server value.
 */
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
    public class GrabPointsGameMode : GameModeBase
    {
        [SerializeField]
        private int _maxPickupSpawn = 15;
        [SerializeField]
        private float PickableRespawnPeriod = 10;

        [SerializeField]
        private int _countdownSecondsMax;

        /// <summary>
        /// Win target shown in status texts. OnServerMessage overwrites it, so it stays 7 only if
        /// the server never sends GrabPointsInitialize.
        /// </summary>
        private int _collectToWin = 7;

        [SerializeField]
        private PhotonView _photonView;

        private GameMode _mode;

        /// <summary>
        /// Index of the next cube spawn point to use; the modulo in SpawnPickableObject keeps it in
        /// range.
        /// </summary>
        private int LastSpawnPointIndex;

        private string TeamScoreString
        {
            get
            {
                var alphaScore = _scoreboardStateHolder.State.AlphaScore;
                var betaScore = _scoreboardStateHolder.State.BetaScore;
                // The local player's own score is always printed first, beside the BlueTeam label,
                // and the other team's score beside RedTeam. For example, a Beta player with Alpha
                // 3 and Beta 5 sees BlueTeam 5 : 3 RedTeam.
                if (PhotonNetwork.player.GetTeam() == TestPlugins.DesertWars.Protobuff.Team.Alpha)
                {
                    return string.Format("{0} {1} : {2} {3}", _localizationData.Get("BlueTeam"), alphaScore, betaScore, _localizationData.Get("RedTeam"));
                }
                else
                {
                    return string.Format("{0} {1} : {2} {3}", _localizationData.Get("BlueTeam"), betaScore, alphaScore, _localizationData.Get("RedTeam"));
                }
            }
        }

        public override bool IsDropItemsAllowed
        {
            get
            {
                return IsSpawnPickupsAllowed();
            }
        }

        public override GameMode Mode
        {
            get
            {
                return GameMode.GrabPoints;
            }
        }

        private string CountdownTeamNameForPlayer(TestPlugins.DesertWars.Protobuff.Team countdownTeam)
        {
            // Labels the local player's own team as BlueTeam and any other team as RedTeam,
            // matching the order used in TeamScoreString.
            return PhotonNetwork.player.GetTeam() != countdownTeam ? _localizationData.Get("RedTeam") : _localizationData.Get("BlueTeam");
        }

        protected override void StateStartMatch(StartMatch startMatch)
        {
            base.StateStartMatch(startMatch);
            _hud.SetStatusText(string.Format(_localizationData.Get("CUBES_cubes_to_win"), _collectToWin));
            _hudMessage.SetBigText(string.Format(_localizationData.Get("CUBES_cubes_to_win"), _collectToWin), 0f);
            ClearBigText(5);
        }

        protected override void StateSpawnPickable(SpawnPickable spawnPickable)
        {
            SpawnPickableObject(spawnPickable, true);
        }

        private void SpawnPickableObject(SpawnPickable spawnPickable, bool impulse = false)
        {
            // Only the master client creates the scene object, so each pickup is spawned once for
            // the room instead of once per client.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }
            if (!IsSpawnPickupsAllowed())
            {
                return;
            }
            
            var prefabName = GetPickupPrefabName(spawnPickable.Type);
            var go = PhotonNetwork.InstantiateSceneObject(prefabName, Vector3.zero, Quaternion.identity, 0, null);
            var item = go.GetComponent<PickupItem>();
            
            // Spawned pickups rotate through the cube spawn points, so _cubeSpawnPoints must
            // hold at least one entry.
            var spawnPointIndex = LastSpawnPointIndex % _cubeSpawnPoints.Length;
            // With 4 spawn points and LastSpawnPointIndex at 3, the item drops at point 3 and the
            // counter wraps to 0 for the next spawn.
            LastSpawnPointIndex = (spawnPointIndex + 1) % _cubeSpawnPoints.Length;
            item.Drop(_cubeSpawnPoints[spawnPointIndex].transform.position, false, true, true);
        }

        protected override void StateCountdownStart(CountdownStart countdownStart)
        {
            base.StateCountdownStart(countdownStart);
            // Compares the countdown team with the local car's team: the local side sees COUNTDOWN
            // and everyone else sees ENEMY_COUNTDOWN.
            var statusText = _localizationData.Get(countdownStart.Team == CarScript.Player.Team ? "COUNTDOWN" : "ENEMY_COUNTDOWN");
            _hudMessage.SetBigText(statusText, 0f);
            _hud.SetStatusText(statusText);
        }

        protected override void StateCountdownCancel(CountdownCancel countdownCancel)
        {
            base.StateCountdownCancel(countdownCancel);
            _hud.SetStatusText(string.Format(_localizationData.Get("CUBES_cubes_to_win"), _collectToWin));
        }

        public override void OnPlayerDeath()
        {
            if (MatchStarted)
            {
                _hud.SetStatusText(_localizationData.Get("inGameHints_onDeath"));
            }
        }

        public override void OnPlayerRespawn()
        {
            if (MatchStarted)
            {
                _hud.SetStatusText(string.Format(_localizationData.Get("CUBES_cubes_to_win"), _collectToWin));
            }
        }

        protected override void OnServerMessage(DesertWarsServerMessage message)
        {
            base.OnServerMessage(message);
            if (message.GrabPointsInitialize != null)
            {
                // Base handling runs first. The new limit only affects texts built afterwards,
                // such as those shown on countdown cancel or respawn.
                _collectToWin = message.GrabPointsInitialize.CubesLimit;
            }
        }
    }
}
