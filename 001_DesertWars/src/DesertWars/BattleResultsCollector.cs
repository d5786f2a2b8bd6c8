/*
 * Collects the local player's statistics for one match and turns them into a battle result,
 * rewards and analytics. OnNewBattleStarted creates the BattleResult object and resets every
 * counter, so it must run before the event methods, which all write into that object. Gameplay
 * events add to counters, and most of them also push an entry to the HUD events feed. Update
 * samples frame rate and encounter timing while a match runs. OnBattleEnd or OnBattleAbandoned
 * call RegisterBattleResults, which fills in derived fields, gets rewards and builds per-player
 * rows from the scoreboard, before sending analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding.Util;
using DraviBex.MatchMaking;
using DraviBex.Serialized;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using Photon;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;


namespace DesertWars {
    /// <summary>
    /// Per-car statistics are only recorded for car ids that were in the squad when the battle
    /// started.
    /// </summary>
    public class BattleResultsCollector : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Fields marked Dependency are filled by the BuildUp call in Start, so they are unset
        /// before Start runs.
        /// </summary>
        [Dependency]
        private ScoreboardStateHolder _scoreboardStateHolder;

        [Dependency]
        private NamesHolderRegistry _namesHolderRegistry;

        [Dependency]
        private GameStatisticsModule _gameStatisticsModule;

        [Dependency]
        private StatisticsTracker _statisticsTracker;

        [Dependency]
        private CarsModule _carsModule;

        [Dependency]
        private DesertWarsPurchaser _purchaser;
        private HUD _hud;

        /// <summary>
        /// Damage dealt, keyed by the dealing unit. The main player's damage is stored under its
        /// UnitId and other cars' damage under the viewId passed to OnDamage. IsTeamMvp and
        /// GetPlayerResult read from it.
        /// </summary>
        private Dictionary<int, int> _damageAccumulator = new Dictionary<int, int>();

        /// <summary>
        /// Received damage is kept as a float and rounded only when copied, so small hits are not
        /// lost. For example, 0.4 three times sums to 1.2 and rounds to 1, whereas rounding each
        /// hit would give 0.
        /// </summary>
        private float _damageReceivedAccumulator;

        /// <summary>
        /// A unit needs at least this much accumulated damage before IsTeamMvp can return true.
        /// </summary>
        private const float MinDamageforMVP = 50;

        /// <summary>
        /// Grows every running frame until the first damage is dealt or received in a started
        /// match. This gives the time until first contact.
        /// </summary>
        public float firstEncounterTime;
        /// <summary>
        /// Counts bursts of damage separated by more than 4 seconds of quiet. OnDamage and
        /// OnDamageReceived count them the same way.
        /// </summary>
        public int encounterCounter;
        private float timeSinceLastEncounter;
        private bool firstEncounter;

        public float averageFps;
        public float highestFps = float.MinValue;

        public float lowestFps = float.MaxValue;
        public int criticalFpsCount;

        public int weaponDamage;
        public int ramDamage;

        private float frameTimeCounter;
        private int frameCounter;



        /// <summary>
        /// Resolves the HUD from the container on first use and caches it for later calls.
        /// </summary>
        private HUD Hud
        {
            get
            {
                if (_hud == null)
                {
                    _hud = UnityDI.ContainerHolder.Container.Resolve<HUD>();
                }
                return _hud;
            }
        }

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        private void Update()
        {
            // && binds tighter than ||, so this block runs in a tutorial mission whether or not a
            // game mode controller exists.
            if (GameModePicker.GameModeController != null && GameModePicker.GameModeController.MatchStarted || GameModePicker.GameMode == GameMode.TutorialMission)
            {
                timeSinceLastEncounter += Time.deltaTime;

                if (!firstEncounter)
                {
                    firstEncounterTime += Time.deltaTime;
                }

                frameCounter++;
                frameTimeCounter += Time.unscaledDeltaTime;

                // Uses unscaled time, so a changed time scale does not affect the frame-rate
                // figures.
                float framerate = 1.0f / Time.unscaledDeltaTime;
                // Frames under 10 fps are counted as critical.
                if (framerate < 10) { criticalFpsCount++; }
                if (framerate > highestFps) { highestFps = framerate; }
                if ((framerate < lowestFps) && (framerate > 0)) { lowestFps = framerate; }
                // Running mean of frame rate. For example, an average of 60 over 2 frames followed
                // by a 30 fps frame gives (60*2+30)/3 = 50.
                averageFps = ((averageFps * (frameCounter - 1)) + framerate) / frameCounter;
            }
        }

        public GameModeBase CurrentGameMode
        {
            get { return GameModePicker.GameModeController; }
        }

        public int PlayerId
        {
            get;
            private set;
        }

        public int PlayerTeamScore
        {
            get;
            private set;
        }

        public int EnemyTeamScore
        {
            get;
            private set;
        }

        public TimeSpan MatchTime
        {
            get;
            private set;
        }

        public S.BattleResult BattleResult
        {
            get;
            private set;
        }

        public BattleRewards BattleRewards;

        public Dictionary<int, PlayerResult> PlayersResult = new Dictionary<int, PlayerResult>();

        /// <summary>
        /// Resets all per-match state. A fake battle leaves BattleStarted false and does not count
        /// as a started game.
        /// </summary>
        public void OnNewBattleStarted(bool isFakeBattle = false)
        {
            BattleResult = new S.BattleResult()
            {
                BattleStarted = !isFakeBattle
            };
            // Keyed by car id. Event methods only update per-car counters for ids present here.
            BattleResult.ResultsOnCar = _carsModule.CarsInSquad.ToDictionary(x => x, x => new S.BattleResult.CarStats());

            _damageAccumulator.Clear();
            _damageReceivedAccumulator = 0;
            // The "G" format stores the enum member's name.
            BattleResult.GameMode = GameModePicker.GameMode.ToString("G");

            timeSinceLastEncounter = 0;
            firstEncounterTime = 0;
            encounterCounter = 0;
            firstEncounter = false;

            averageFps = 0;
            frameCounter = 0;
            highestFps = float.MinValue;
            lowestFps = float.MaxValue;
            criticalFpsCount = 0;
            weaponDamage = 0;
            ramDamage = 0;
            // Resetting this lets the first two damage pickups show in the feed again in the new
            // battle.
            _damagePickedUpCount = 0;

            PlayerId = PhotonNetwork.player.ID;

            if (!isFakeBattle)
            {
                SharedLogicCommand.GameStatisticsModule.AddStartedGames();
            }
        }

        public void OnAssist()
        {
            Hud.EventsFeed.SetEvent(EventType.ASSIST);
            BattleResult.Assists++;
        }

        public void OnRam(string playerCarId)
        {
            Hud.EventsFeed.SetEvent(EventType.RAM);
            BattleResult.RamStrikes++;
            if (BattleResult.ResultsOnCar.ContainsKey(playerCarId))
            {
                BattleResult.ResultsOnCar[playerCarId].RamStrikes++;
            }
        }

        /// <summary>
        /// The kill counts toward Destroyed through UpdateKillQuests as well as toward RamKills.
        /// </summary>
        public void OnRamKill(string playerCarId)
        {
            UpdateKillQuests(playerCarId);

            Hud.EventsFeed.SetEvent(EventType.RAMKILL);
            BattleResult.RamKills++;
            if (BattleResult.ResultsOnCar.ContainsKey(playerCarId))
            {
                BattleResult.ResultsOnCar[playerCarId].RamKills++;
            }
        }

        public void OnCubeKill(string playerCarId)
        {
            UpdateKillQuests(playerCarId);
        }

        public void OnFlightDamage(string playerCarId)
        {
            Hud.EventsFeed.SetEvent(EventType.FLIGHT_DAMAGE);
            BattleResult.FlightDamages++;
            if (BattleResult.ResultsOnCar.ContainsKey(playerCarId))
            {
                BattleResult.ResultsOnCar[playerCarId].FlightDamages++;
            }
        }

        public void OnLongFlight()
        {
        }

        /// <summary>
        /// Updates only the total counter; there is no per-car long-range kill counter.
        /// </summary>
        public void OnLongRangeKill(string playerCarId)
        {
            UpdateKillQuests(playerCarId);

            Hud.EventsFeed.SetEvent(EventType.LONGRANGEKILL);
            BattleResult.LongRangeKills++;
        }

        private int _damagePickedUpCount = 0;

        public void OnPickUp(PickableType type)
        {
            switch (type)
            {
                case PickableType.DamageIncreace:
                    // Increments on every damage pickup, but only the first two show a feed event,
                    // passed the count 1 or 2.
                    if (++_damagePickedUpCount <= 2)
                    {
                        Hud.EventsFeed.SetEvent(EventType.PICKUP_DAMAGE, _damagePickedUpCount);
                    }
                    break;
                case PickableType.HealHalf:
                    //do nothing
                    break;
                case PickableType.Health:
                    //do nothing
                    break;
            }
        }

        private float _lastKillTimeStamp;

        /// <summary>
        /// A kill less than 4 seconds after the previous one is a splash kill when the main weapon
        /// is explosion or gatling, and a multikill otherwise. Other kills show the car's kill
        /// count.
        /// </summary>
        public void OnKill(string playerCarId)
        {
            UpdateKillQuests(playerCarId);
            if ((Time.time - _lastKillTimeStamp) < 4f)
            {
                if (_carsModule.CurrentMainWeapon.WeaponType == F3DFXType.EXPLOSION
                    || _carsModule.CurrentMainWeapon.WeaponType == F3DFXType.GATLING)
                {
                    Hud.EventsFeed.SetEvent(EventType.SPLASHKILL);
                    BattleResult.SplashKills++;
                }
                else
                {
                    Hud.EventsFeed.SetEvent(EventType.MULTIKILL);
                    BattleResult.MultiKills++;
                }
            }
            else
            {
                // UpdateKillQuests has already incremented Destroyed, so a car's first kill shows
                // 1. Indexing directly throws KeyNotFoundException for a car id that is not in the
                // squad, whereas UpdateKillQuests only logs.
                Hud.EventsFeed.SetEvent(EventType.KILL, BattleResult.ResultsOnCar[playerCarId].Destroyed);
            }
            _lastKillTimeStamp = Time.time;
        }

        /// <summary>
        /// All kill kinds go through this method, so every kill adds to the total Destroyed and,
        /// when the car id is known, to that car's count.
        /// </summary>
        private void UpdateKillQuests(string playerCarId)
        {
            BattleResult.Destroyed++;
            if (BattleResult.ResultsOnCar.ContainsKey(playerCarId))
            {
                BattleResult.ResultsOnCar[playerCarId].Destroyed++;
            }
            else
            {
                Debug.LogError("BattleResult for car not created, car id: " + playerCarId);
            }
        }


        public void KillUnderPickupDamageBonus()
        {
            BattleResult.KillUnderBonus++;
        }

        public void SmashBoxes(int amount)
        {
            BattleResult.BoxesSmashed += amount;
        }

        /// <summary>
        /// viewId identifies the car that dealt the damage. Only the main player's damage counts
        /// toward BattleResult.Damage, the encounter counters and the ram/weapon split.
        /// </summary>
        public void OnDamage(int viewId, int amount, bool isRam)
        {
            CarScript enemy = CarScript.GetByViewId(viewId);
            if (enemy == null)
            {
                // A viewId with no car throws, so callers must pass a live car's id.
                throw new ArgumentNullException("Damager car is null, cant find car for viewId = " + viewId);
            }

            if (enemy.IsMainPlayer)
            {
                BattleResult.Damage += amount;

                if (GameModePicker.GameModeController != null && GameModePicker.GameModeController.MatchStarted)
                {
                    firstEncounter = true;

                    // For example, with hits at match seconds 10, 12 and 20, the counter rises at
                    // 10 (gap 10), not at 12 (gap 2), and again at 20 (gap 8), giving 2.
                    if (timeSinceLastEncounter > 4f)
                    {
                        encounterCounter++;
                    }
                    timeSinceLastEncounter = 0;
                }

                if (isRam)
                {
                    ramDamage += amount;
                }
                else
                {
                    weaponDamage += amount;
                }

                if (!_damageAccumulator.ContainsKey(enemy.UnitId))
                {
                    _damageAccumulator[enemy.UnitId] = 0;
                }
                _damageAccumulator[enemy.UnitId] += amount;
            }
            else
            {
                if (!_damageAccumulator.ContainsKey(viewId))
                {
                    _damageAccumulator[viewId] = 0;
                }

                _damageAccumulator[viewId] += amount;
            }
        }

        /// <summary>
        /// RegisterBattleResults later overwrites Collected with the scoreboard score.
        /// </summary>
        public void OnPickup()
        {
            BattleResult.Collected++;
        }

        public void OnDamageReceived(float amount)
        {
            _damageReceivedAccumulator += amount;
            // Recomputed on every call, so the value stays current.
            BattleResult.DamageReceived = Mathf.RoundToInt(_damageReceivedAccumulator);

            if (GameModePicker.GameModeController != null && GameModePicker.GameModeController.MatchStarted)
            {
                firstEncounter = true;

                if (timeSinceLastEncounter > 4f)
                {
                    encounterCounter++;
                }
                timeSinceLastEncounter = 0;
            }
        }

        public void SetMostKills(bool mostKills)
        {
            BattleResult.MostKills = mostKills;
        }
        public void SetMostPickups(bool mostPickups)
        {
            BattleResult.MostPickups = mostPickups;
        }
        public void SetWaveCount(int wcount)
        {
            BattleResult.WaveCount = wcount;
        }

        public void SetCarBuyBackUsed()
        {
            BattleResult.BuyBackUsed = true;
        }

        /// <summary>
        /// Returns true only if the unit has at least MinDamageforMVP damage and no teammate has
        /// strictly more. A tie still counts as MVP; for example, 80 against a teammate's 80 gives
        /// true.
        /// </summary>
        public bool IsTeamMvp(int viewId)
        {
            Team team = _scoreboardStateHolder.GetTeam(viewId);
            // The unit is excluded so it is not compared with itself.
            var players = _scoreboardStateHolder.State.Players.Where(x => x.Team == team && x.UnitId != viewId);

            int attackerDamage;
            if (!_damageAccumulator.TryGetValue(viewId, out attackerDamage) || attackerDamage < MinDamageforMVP)
            {
                return false;
            }

            foreach (ScoreboardPlayerState player in players)
            {
                int playerDamage;
                if (_damageAccumulator.TryGetValue(player.UnitId, out playerDamage) && playerDamage > attackerDamage)
                {
                    return false;
                }
            }
            return true;
        }

        public void OnBattleEnd(bool victory)
        {
            // Results are registered before the analytics calls below, so those read a complete
            // BattleResult.
            BattleResult.BattleFinished = true;

            RegisterBattleResults(victory);

            int playerID = PhotonNetwork.player.ID;
            CarState car = _carsModule.ActiveCarClone;
            int playerTeamScore = CurrentGameMode.GetTeamScore(Team.Alpha);
            int enemyTeamScore = CurrentGameMode.GetTeamScore(Team.Beta);
            // Alpha minus Beta, negated for a Beta player, so a positive value means the player's
            // team led. For example, Alpha 70, Beta 100 and a Beta player give 30.
            int roundScores = playerTeamScore - enemyTeamScore;
            if (CarScript.PlayerTeam == Team.Beta)
                roundScores = -roundScores;
            // The end reason is "Match_End_Score" when either team score is exactly 100, and
            // "Match_End_Time" otherwise.
            GameStatistics.OnBattleEnded(car.CarId, BattleResult.BuyBackUsed, SceneManagerHelper.ActiveSceneName,
                roundScores, (float)CurrentGameMode.MatchTotalSeconds, (playerTeamScore != 100 && enemyTeamScore != 100) ? "Match_End_Time" : "Match_End_Score",
                _scoreboardStateHolder.GetFrags(playerID), _scoreboardStateHolder.GetDeaths(playerID), _gameStatisticsModule.GetStartedMatches());
            GameStatistics.OnBattleEndedExt(weaponDamage, firstEncounterTime, encounterCounter, averageFps,
                criticalFpsCount, _gameStatisticsModule.GetStartedMatches());

            if (_statisticsTracker != null)
            {
                _statisticsTracker.OnMatchFinished();
            }

            SharedLogicCommand.GameStatisticsModule.AddPlayedGames();
            SharedLogicCommand.GameStatisticsModule.AddTravelledDistance((int)CarRestoreScript.TotalDistancePlayer);
        }

        /// <summary>
        /// Fills the mode-specific fields, then registers the result with shared logic to get
        /// rewards, then builds PlayersResult from the scoreboard.
        /// </summary>
        private void RegisterBattleResults(bool victory)
        {
            // Refreshed from Photon so that the MVP, most-frags and IsPlayer checks use the
            // current ID.
            PlayerId = PhotonNetwork.player.ID;

            SetMostKills(_scoreboardStateHolder.IsMostFrags(PlayerId));
            if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
            {
                BattleResult.MVP = IsTeamMvp(PlayerId);
            }

            if (GameModePicker.GameMode == GameMode.GrabPoints)
            {
                SetMostPickups(_scoreboardStateHolder.IsMostPickups(PlayerId));
            }
            if (GameModePicker.GameMode == GameMode.Survival)
            {
                SetWaveCount(_scoreboardStateHolder.WaveCount);
            }
            BattleResult.Collected = _scoreboardStateHolder.GetScore(PlayerId);

            BattleResult.Victory = victory;

            var team = PhotonNetwork.player.GetTeam();
            Team enemyTeam = team == Team.Alpha ? Team.Beta : Team.Alpha;

            // Scores here are relative to the player's Photon team, unlike OnBattleEnd, which
            // reads Alpha and Beta directly.
            PlayerTeamScore = CurrentGameMode.GetTeamScore(team);
            EnemyTeamScore = CurrentGameMode.GetTeamScore(enemyTeam);

            BattleResult.PlayerTeamKills = _scoreboardStateHolder.GetTeamFrags(team);
            BattleResult.EnemyTeamKills = _scoreboardStateHolder.GetTeamFrags(enemyTeam);
            // A negative total match time is clamped to zero.
            MatchTime = CurrentGameMode.MatchTotalSeconds < 0
                ? TimeSpan.Zero
                : TimeSpan.FromSeconds(CurrentGameMode.MatchTotalSeconds);

            // The subscription flag is passed with the result when rewards are computed.
            BattleRewards = SharedLogicCommand.BattleResultsModule.RegisterResult(BattleResult, _purchaser.IsAnySubscriptionActive());

            // Rebuilt before SetPlayerScores, which indexes this dictionary by UnitId.
            PlayersResult = new Dictionary<int, PlayerResult>();
            foreach (ScoreboardPlayerState player in _scoreboardStateHolder.State.Players)
            {
                PlayersResult.Add(player.UnitId, GetPlayerResult(player.UnitId));
            }

            SetPlayerScores(Team.Alpha);
            SetPlayerScores(Team.Beta);
        }

        /// <summary>
        /// Splits the team score among its players in proportion to kills using integer division.
        /// The remainder goes to the first player with the most kills. For example, a score of 100
        /// with 7 team frags and kills of 4, 2 and 1 gives 14 per kill, so the scores are 56+2, 28
        /// and 14, which total 100.
        /// </summary>
        private void SetPlayerScores(Team team)
        {
            int teamScore = CurrentGameMode.GetTeamScore(team);
            int teamFrags = _scoreboardStateHolder.GetTeamFrags(team);
            // Returns early with no frags or a zero score, so Score keeps the value from
            // GetPlayerResult.
            if (teamFrags == 0 || teamScore == 0)
                return;

            int residualScore = teamScore % teamFrags;
            var players = _scoreboardStateHolder.State.Players.Where(x => x.Team == team);

            int maxKills = players.Max(x => x.Kills);

            foreach (ScoreboardPlayerState player in players)
            {
                int score = teamScore / teamFrags * player.Kills;
                if (player == players.First(x => x.Kills == maxKills))
                {
                    score += residualScore;
                }
                PlayersResult[player.UnitId].Score = score;
            }
        }

        private PlayerResult GetPlayerResult(int unitId)
        {
            int damage = 0;
            // TryGetValue leaves damage at 0 for a unit with no entry.
            _damageAccumulator.TryGetValue(unitId, out damage);

            PlayerResult result = new PlayerResult
            {
                UnitId = unitId,
                Name = _namesHolderRegistry.GetUnitName(unitId),
                IsPlayer = unitId == PlayerId,
                Damage = damage,
                Deaths = _scoreboardStateHolder.GetDeaths(unitId),
                Kills = _scoreboardStateHolder.GetFrags(unitId)
            };
            return result;
        }

        /// <summary>
        /// When registerResults is true, the battle is registered as a defeat. Unlike OnBattleEnd,
        /// this does not add a played game or notify the statistics tracker.
        /// </summary>
        public void OnBattleAbandoned(string abandonType, int matchTime, bool registerResults)
        {
            if (registerResults)
            {
                RegisterBattleResults(false);
            }

            GameStatistics.OnBattleAbandoned(matchTime, CarScript.Player.IsSpectator, abandonType,
                BattleResult.Destroyed, BattleResult.Deaths, BattleResult.Damage, _gameStatisticsModule.GetStartedMatches(), CarScript.Player.Lives);

            GameStatistics.OnBattleEndedExt(weaponDamage, firstEncounterTime, encounterCounter, averageFps,
                criticalFpsCount, _gameStatisticsModule.GetStartedMatches());

            SharedLogicCommand.GameStatisticsModule.AddTravelledDistance((int)CarRestoreScript.TotalDistancePlayer);
        }

        public void OnDeath()
        {
            BattleResult.Deaths++;
        }

        /// <summary>
        /// After this, event methods fail on the null BattleResult until OnNewBattleStarted runs
        /// again.
        /// </summary>
        public void CleanupResults()
        {
            BattleResult = null;
            BattleRewards = null;
            PlayersResult = null;
        }
    }
}
