/*
 * Runs the client side of a team deathmatch by reacting to state messages handled by the base game
 * mode. Server initialization sets the match duration and frag limit. Match start runs a local
 * one-second HUD timer, and server countdown ticks later stop it and show the server's time
 * instead. Scoreboard updates announce how many frags the local team still needs. Pickups are
 * spawned only on the Photon master client. OnServerMessage must set _matchDuration before
 * StateStartMatch runs, or the timer starts from zero.
 */
using System;
using System.Collections;
using DraviBex.UI;
using TestPlugins.DesertWars.Protobuff;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DesertWars
{
    public class TeamDeathmatchGameMode : GameModeBase
    {
        public static int MaxPlayers = 6;
        public static float PickableHeal = 0.2f;
        public static float PickableBarrier = 0.05f;

        Coroutine _timerRoutine;
        /// <summary>
        /// Once the countdown begins, frag notifications stop so they don't overwrite the countdown
        /// messages.
        /// </summary>
        bool _countdownStarted;
        int _matchDuration;
        protected int _fragsToWin = 10;
        [SerializeField] protected int _fragsLeftNotifyAt = 3;
        /// <summary>
        /// Holds the last computed remaining count so that repeated scoreboard updates with an
        /// unchanged score show nothing new.
        /// </summary>
        int _fragsLeft = 10;

        protected override void OnScoreboardStateUpdated()
        {
            base.OnScoreboardStateUpdated();
            if (CarScript.Player == null || CarScript.Player.Team == Team.None)
                return;
            var score = _scoreboardStateHolder.GetTeamFrags(CarScript.Player.Team);
            // With a limit of 10 and a score of 7 this gives 3; a later update still at 7 returns
            // here.
            if (_fragsLeft == _fragsToWin - score)
                return;
            _fragsLeft = _fragsToWin - score;
            // Until the tutorial's second slot is unlocked, notifications appear only when 2 or
            // fewer frags remain.
            if (!_tutorialModule.SecondSlotUnlocked && _fragsLeft > 2)
            {
                return;
            }
            // With the default threshold of 3, a score of 7 out of 10 shows the plural text with
            // 3, and a score of 9 shows the singular text with 1.
            var showNotification = _fragsLeft <= _fragsLeftNotifyAt;
            if (showNotification)
            {
                if (score >= _fragsToWin)
                    return;
                if (!_countdownStarted)
                {
                    // The shared builder is reset so text from an earlier use isn't kept.
                    StringCache.builder.Length = 0;
                    if (_fragsLeft > 1)
                    {
                        StringCache.builder.ConcatFormat(_localizationData.Get("FragsCounter"), _fragsLeft);
                    }
                    else if (_fragsLeft == 1)
                    {
                        StringCache.builder.ConcatFormat(_localizationData.Get("FragCounter"), _fragsLeft);
                    }
                    else
                    {
                        _hudMessage.SetBigText(string.Empty);
                        return;
                    }
                    _hudMessage.SetBigText(StringCache.builder.ToString());
                    ClearBigText(3);
                }
            }
        }

        public override bool IsDropItemsAllowed
        {
            get { return false; }
        }

        public override GameMode Mode
        {
            get { return GameMode.TeamDeathmatch; }
        }

        protected override void StateSpawnPickable(SpawnPickable spawnPickable)
        {
            SpawnPickableObject(spawnPickable);
        }

        protected override void StateStartMatch(StartMatch startMatch)
        {
            // Status and big text show the frags-to-win message, the clock is reset, the barrel
            // counter is hidden, and the local timer starts.
            base.StateStartMatch(startMatch);
            _hud.SetStatusText(_localizationData.Get("TDM_frags_to_win"));
            _hudMessage.SetBigText(_localizationData.Get("TDM_frags_to_win"), 0);
            ClearBigText(5);
            _hud.SetTime(0);
            _hud._barrelCounter.SetActive(false);
            // The handle is kept so StateCountdownTick can stop this timer when the server
            // countdown takes over.
            _timerRoutine = StartCoroutine(Timer(_matchDuration));
            if (!_tutorialModule.FirstBattleFinished)
            {
                // The tutorial HUD opened for the first battle is closed again in
                // StateFinishMatch.
                var hudController = _gui.Show<TutorialDriftLessonHud>(GuiScreenType.Background, false);
            }
        }

        protected override void StateFinishMatch(FinishMatch finishMatch)
        {
            // Tutorial statistics are sent before the base finish runs; drift completion counts as
            // false if the tutorial HUD isn't found.
            if (!_tutorialModule.FirstBattleFinished)
            {
                var hudController = _gui.Get<TutorialDriftLessonHud>();
                var driftCompleted = false;
                if (hudController != null)
                {
                    driftCompleted = hudController.DriftCompleted;
                    _gui.Close(hudController.gameObject);
                }
                GameStatistics.OnSecondTutorialBattleEnd(_battleResultsCollector.weaponDamage, driftCompleted);
                GameStatistics.OnTutorialStatStep("Battle_Ended");
            }
            base.StateFinishMatch(finishMatch);
        }

        /// <summary>
        /// Counts down to 0 inclusive, waiting OneSecond between updates: Timer(3) shows 3, 2, 1, 0
        /// and then ends.
        /// </summary>
        IEnumerator Timer(int seconds)
        {
            while (seconds >= 0)
            {
                _hud.SetTime(seconds);
                seconds--;
                yield return OneSecond;
            }
        }

        protected override void StateCountdownStart(CountdownStart countdownStart)
        {
            base.StateCountdownStart(countdownStart);
            _hudMessage.SetBigText(_localizationData.Get("HurryUp"));
            _countdownStarted = true;
        }

        protected override void StateCountdownTick(CountdownTick countdownTick)
        {
            if (_timerRoutine != null)
                StopCoroutine(_timerRoutine);
            _hudMessage.SetBigText(string.Empty);
            // A tick with Time 5 shows 4; Time 0 is clamped to 0 rather than -1. The last argument
            // is true when the tick belongs to the local player's team.
            var seconds = Mathf.Max(countdownTick.Time - 1, 0);
            _hud.SetTime(seconds);
            _hudMessage.SetCountdownTick(StringCache.ToStringFast(seconds), countdownTick.Team == CarScript.PlayerTeam);
        }

        void SpawnPickableObject(SpawnPickable spawnPickable, bool impulse = false)
        {
            if (!PhotonNetwork.isMasterClient)
                return;
            if (!IsSpawnPickupsAllowed())
                return;
            // A random horizontal offset of length 0.5 in the XZ plane, shared by every item
            // spawned in this call.
            var randomOffset = Random.insideUnitCircle.normalized * 0.5f;
            var offset = new Vector3(randomOffset.x, 0, randomOffset.y);
            // An id of -1 spawns at every spawn point of the requested type; any other id indexes
            // _cubeSpawnPoints directly.
            if (spawnPickable.PickupSpawnpointId == -1)
            {
                var points = _cubeSpawnPoints.Where(s => s.type == spawnPickable.Type).ToArray();
                var prefabName = GetPickupPrefabName(spawnPickable.Type);
                for (var i = 0; i < points.Length; i++)
                {
                    var point = points[i];
                    var go = PhotonNetwork.InstantiateSceneObject(prefabName, point.transform.position + offset, Quaternion.identity, 0, null);
                    var pickableItem = go.GetComponent<PickupItem>();
                    // Stores the point's index in _cubeSpawnPoints, the same form of id used by
                    // the single-point branch.
                    pickableItem.spawnPointId = Array.IndexOf(_cubeSpawnPoints, point);
                    pickableItem.Drop(point.transform.position, false, true, impulse);
                    // Marking the point unavailable makes a later targeted spawn there fail the
                    // check below.
                    _spawnPointAvailability[point] = false;
                }
            }
            else
            {
                var point = _cubeSpawnPoints[spawnPickable.PickupSpawnpointId];
                
                if (!_spawnPointAvailability[point])
                {
                    Debug.LogError("Tried to spawn on unavailiable point");
                    return;
                }

                var prefabName = GetPickupPrefabName(point.type);
                var go = PhotonNetwork.InstantiateSceneObject(prefabName, point.transform.position + offset, Quaternion.identity, 0, null);
                var pickableItem = go.GetComponent<PickupItem>();
                pickableItem.spawnPointId = spawnPickable.PickupSpawnpointId;
                pickableItem.Drop(point.transform.position, false, true, impulse);
                _spawnPointAvailability[point] = false;
            }
        }
        
        protected override void StateSuddenDeath(SuddenDeath suddenDeath)
        {
            // Replaces the status text and clears the countdown tick display.
            _hud.SetStatusText(_localizationData.Get("SuddenDeath"));
            _hudMessage.SetBigText(_localizationData.Get("SuddenDeathDescription"));
            _hudMessage.SetCountdownTick(string.Empty);
        }

        public override void OnPlayerDeath()
        {
            // The local car is kept as a spectator until OnPlayerRespawn clears the flag.
            CarScript.Player.IsSpectator = true;
        }

        public override void OnPlayerRespawn()
        {
            CarScript.Player.IsSpectator = false;
        }

        protected override void OnServerMessage(DesertWarsServerMessage message)
        {
            base.OnServerMessage(message);

            if (message.TeamDeathmatchInitialize != null)
            {
                // Divided by 1000 and truncated to whole seconds, so a value of 180500 becomes
                // 180.
                _matchDuration = (int)(message.TeamDeathmatchInitialize.MatchDuration / 1000);
                _targetScoreAlpha = message.TeamDeathmatchInitialize.MatchFragLimitAlpha;
                _targetScoreBeta = message.TeamDeathmatchInitialize.MatchFragLimitBeta;
				// The frag limit depends on the local player's team; any team other than Alpha
				// takes the Beta limit.
				_fragsToWin = CarScript.Player.Team == Team.Alpha ? _targetScoreAlpha : _targetScoreBeta;
            }
        }
    }
}
