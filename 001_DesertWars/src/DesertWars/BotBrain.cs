/*
 * Drives an AI car by feeding events into an FSMBot state machine and by moving a separate dummy
 * transform that VehiclePath steers toward. Entering a state calls OnChangeState, which may rank
 * enemy cars and pickups by distance and game-mode rules and then fire a further event at once.
 * Each frame, UpdateFSM checks whether the current state's goal is met or lost and copies the
 * target's position into the dummy. Damage, respawn and countdown callbacks push events in from
 * outside. The static Bots list lets bots on one team avoid choosing the same target.
 */
using DraviBex.SharedLogic.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class BotBrain : MonoBehaviour
    {
        /// <summary>
        /// Team score at which Grab Points targeting changes: once either team has this many
        /// points, pickups are ignored, and once the enemy has it, only enemy cars that carry score
        /// are chased.
        /// </summary>
        private const int MaxBarrels = 10;

        /// <summary>
        /// Filled by ContainerHolder.Container.BuildUp in Start, so these are null before Start
        /// runs.
        /// </summary>
        [Dependency]
        private ExperienceModule _expModule;
        [Dependency]
        private ScoreboardStateHolder _scoreboard;

        private CarScript _carScript;
        private Damageable _damageable;
        private VehiclePath _vehiclePath;
        /// <summary>
        /// Position-only marker created in Start; VehiclePath is given it as its target, and
        /// UpdateFSM moves it onto the current target every frame.
        /// </summary>
        private Transform _targetDummy;
        public static bool MoveRoundMode;

        //simple vehicle controller holders
        private VehicleBotInput _vehicleBotInput;

        //advanced vehocle controller holders
        private Seeker _seeker;
        private Pathfinding.SimpleSmoothModifier _simpleSmoothModifier;
        private Pathfinding.FunnelModifier _funnelModifier;

        /// <summary>
        /// Shared registry of active bots: Start and OnEnable add to it, OnDisable and OnDestroy
        /// remove from it, and AnyBotHasThisTarget reads it.
        /// </summary>
        public static List<BotBrain> Bots = new List<BotBrain>();

        /// <summary>
        /// Set at the end of Start. Unity calls OnEnable before Start on first activation, so this
        /// flag keeps OnEnable from touching components that do not exist yet and from adding the
        /// bot to Bots twice.
        /// </summary>
        private bool _isInitialized;

        private CarScript _targetCar;
        private PickupItem _targetBarrel;
        private Transform _randomPoint;
        /// <summary>
        /// Pickups dropped by the last killed target; in Grab Points, the first one still on the
        /// ground is ranked 0, ahead of every positive rank.
        /// </summary>
        [SerializeField] private List<PickupItem> _highPriorityPickupItems = new List<PickupItem>();
        private float _attackTargetTimestamp;

        private FSMBot _fsm = new FSMBot();
        private float _barrelSelectPriority = 20f;
        /// <summary>
        /// Divisor for car distances in Grab Points: a distance of 40 becomes a rank of 200, so
        /// cars rank five times worse than pickups at equal range.
        /// </summary>
        private float _playerTeamBarrelSelectPriority = 0.2f;
        private float _maxAttackTargetDuration = 25;
        public Transform OverrideTransform;
        /// <summary>
        /// The target this bot has chosen; other bots compare against it in AnyBotHasThisTarget.
        /// </summary>
        public Transform CurrPriorityTransform;
        public TargetType CurrenTargetType;

        /// <summary>
        /// Squared distances, compared against SqrMagnitude results: 75 and 150 world units.
        /// </summary>
        private int closeEnoughDist = 75 * 75;
        private int tooFarDist = 150 * 150;

        public struct RatedTarget
        {
            public Transform target;
            public float rank;
        }
        /// <summary>
        /// Reused scratch list for target ranking. Each GetPriorityTarget call clears it first, and
        /// the entry with the lowest rank wins.
        /// </summary>
        private List<RatedTarget> ratedTagets = new List<RatedTarget>(10);
        public enum TargetType
        {
            Undefined,
            Car,
            Barrel,
            RandomPoint
        }

        private void Start()
        {
            // Injects the [Dependency] fields that the ranking and attack checks read later.
            ContainerHolder.Container.BuildUp(this);

            _carScript = GetComponent<CarScript>();
            _damageable = GetComponent<Damageable>();
            _damageable.OnBirth += OnRespawn;
            _damageable.OnDamage += OnDamage;

            if (GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null)
            {
                GameModePicker.instance.GameModeObject.OnCountdownStart += OnCountdownStarted;
            }

            // The GetComponent calls above require CarScript and Damageable on this object; the
            // steering and pathfinding components are created here instead.
            _vehicleBotInput = gameObject.AddComponent<VehicleBotInput>();

            _seeker = gameObject.AddComponent<Seeker>();
            _seeker.detailedGizmos = true;

            _simpleSmoothModifier = gameObject.AddComponent<Pathfinding.SimpleSmoothModifier>();
            _simpleSmoothModifier.smoothType = Pathfinding.SimpleSmoothModifier.SmoothType.OffsetSimple;
            _simpleSmoothModifier.offset = 2f;
            _funnelModifier = gameObject.AddComponent<Pathfinding.FunnelModifier>();
            _funnelModifier.unwrap = false;

            _vehiclePath = gameObject.AddComponent<VehiclePath>();
            _vehiclePath.TargetSelector = _carScript.TargetSelector;
            // The dummy is a separate root object, so it does not move with the car; OnDestroy
            // destroys it.
            var targetDummyGo = new GameObject("car_path_target");
            targetDummyGo.AddComponent<BotTarget>();
            _targetDummy = targetDummyGo.transform;
            _vehiclePath.target = _targetDummy;
            Bots.Add(this);
            // Subscribing before OnRespawn ensures that the state entered on the respawn event
            // reaches OnChangeState.
            _fsm.OnEnterState += OnChangeState;
            OnRespawn();

            Damageable.OnSomebodyDied += OnSomebodyDied;
            // Set last so that OnEnable only acts once everything above exists.
            _isInitialized = true;
        }

        private void OnDisable()
        {
            // Leaving Bots frees this bot's target for teammates. The steering components are
            // paused rather than destroyed, so OnEnable can resume them.
            Bots.Remove(this);

            _vehicleBotInput.enabled = false;
            _vehiclePath.enabled = false;

        }

        private void OnEnable()
        {
            if (!_isInitialized)
            {
                return;
            }
            Bots.Add(this);

            _vehicleBotInput.enabled = true;
            _vehiclePath.enabled = true;

        }

        private void OnSomebodyDied()
        {
        }

        /// <summary>
        /// Gets the target car.
        /// </summary>
        public CarScript TargetCar
        {
            get { return _targetCar; }
        }

        private static int randomPointId = 0;

        /// <summary>
        /// Called when [change state].
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnChangeState(FSMBot.FsmState state)
        {
            // Runs on entering a state. Events fired here cause further transitions immediately,
            // possibly while this call is still running.
            switch (state)
            {
                case FSMBot.FsmState.CheckPickables:
                    // With no pickups in the scene, the machine is told to skip pickup handling.
                    if (PickupItem.AllPickupItems.Count == 0)
                    {
                        _fsm.ProcessEvent(FSMBot.FsmEvent.pickable_not_found);
                        return;
                    }
                    _fsm.ProcessEvent(FSMBot.FsmEvent.pickable_found);
                    break;
                case FSMBot.FsmState.ChooseTarget:
                    Transform pickable = null;
                    // The override is copied into CurrPriorityTransform, but pickable is always
                    // reassigned by the game-mode branch below. The override stays in
                    // CurrPriorityTransform only if that selection finds nothing.
                    if (OverrideTransform != null)
                    {
                        CurrPriorityTransform = OverrideTransform;
                        pickable = OverrideTransform;
                    }

                    if (GameModePicker.GameMode == GameMode.GrabPoints)
                    {
                        pickable = GetPriorityTargetGP();
                    }
                    else if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
                    {
                        pickable = GetPriorityTargetTDM();
                    }
                    else
                    {
                        // Other modes rank enemy cars only, without pickups.
                        pickable = GetPriorityTargetTDM(false);
                    }

                    // In the editor, a tagged BotDebugTarget replaces the chosen target: it
                    // becomes a random point and target_not_found is raised. The non-null pickable
                    // then stops the second raise below. Any attack or collect event fired by the
                    // ranking above has already been processed by this point.
                    if (Application.isEditor)
                    {
                        GameObject botTestTarget = GameObject.FindGameObjectWithTag("BotDebugTarget");
                        if (botTestTarget != null)
                        {
                            var t = botTestTarget.GetComponent<BotTestTarget>();
                            t.Bot = this.transform;
                            CurrPriorityTransform = botTestTarget.transform;
                            _randomPoint = botTestTarget.transform;
                            CurrenTargetType = TargetType.RandomPoint;
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_not_found);
                            pickable = botTestTarget.transform;
                        }
                    }
                    // An empty ranking list returns null here.
                    if (pickable == null)
                    {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_not_found);
                    }
                    
                    break;

                case FSMBot.FsmState.MoveCloserToPlayer:

                    // Cleared so the first human car found is taken, then replaced by any human
                    // car closer to this bot. For example, a human at squared distance 400
                    // replaces one at 900. Bots are skipped; with no human car, _randomPoint stays
                    // null and CurrPriorityTransform keeps its old value.
                    _randomPoint = null;

                    for (int c = 0; c < CarScript.PlayersList.Count; c++)
                    {
                        var car = CarScript.PlayersList[c];
                        if (!car.IsBot)
                        {
                            if (_randomPoint == null)
                            {
                                _randomPoint = CarScript.PlayersList[c].transform;
                                CurrPriorityTransform = CarScript.PlayersList[c].transform;
                                CurrenTargetType = TargetType.Car;
                                _targetDummy.position = CurrPriorityTransform.position;
                            }
                            else
                            {
                                var distToCurrent = Vector3.SqrMagnitude(_carScript.transform.position - _randomPoint.position);
                                var distToNew = Vector3.SqrMagnitude(_carScript.transform.position - CarScript.PlayersList[c].transform.position);

                                if (distToNew < distToCurrent)
                                {
                                    _randomPoint = CarScript.PlayersList[c].transform;
                                    CurrPriorityTransform = CarScript.PlayersList[c].transform;
                                    CurrenTargetType = TargetType.Car;
                                    _targetDummy.position = CurrPriorityTransform.position;

                                }
                            }
                        }
                    }

                    break;
            }
        }

        private void UpdateFSM()
        {
            // Per-frame work for the current state: it fires the matching event when the goal is
            // met or lost, and otherwise moves the dummy onto the target.
            switch (_fsm.state)
            {
                case FSMBot.FsmState.AttackTarget:
                    // The target counts as gone when it is missing, has no Damageable, or is dead.
                    // It also counts as gone when it is the local player, the experience module
                    // reports IsNoob and its health is 0.25 or lower, which leaves a weakened new
                    // player alone.
                    if (_targetCar == null || _targetCar.damageable == null || !_targetCar.damageable.isAlive || (_targetCar == CarScript.Player && _expModule.IsNoob && _targetCar.damageable.Health <= 0.25f))
                    {
                        _fsm.ProcessEvent(FSMBot.FsmEvent.target_dead);
                        if (_targetCar != null)
                        {
                            // The killed car's dropped pickups become this bot's high-priority
                            // list for Grab Points ranking.
                            var dropHandler = _targetCar.GetComponent<PickupDropOnDestroy>();
                            _highPriorityPickupItems = dropHandler.OwnedPickupItems;
                        }
                    }

                    // target_dead does not clear _targetCar, so the dummy still follows the old
                    // car's position this frame.
                    if (_targetCar != null)
                    {
                        if (_targetCar.IsBot)
                        {
                            // A bot target is dropped in favour of a human when no human car is
                            // within 150 units.
                            var tooFar = IsTooFarFromPlayer();
                            if (tooFar)
                            {
                                _fsm.ProcessEvent(FSMBot.FsmEvent.too_far_from_real_player);
                            }
                        }
                        _targetDummy.position = _targetCar.transform.position;
                    }
                    break;
                case FSMBot.FsmState.Patrol:
                    // A patrol point is picked lazily. Points are sorted nearest first and indexed
                    // with Random.Range(0, count) / 2. The int overload excludes the maximum, so
                    // with 5 points the index is 0 to 2, one of the three nearest.
                    if (_randomPoint == null)
                    {
                        if (BotRandomPoint.BotRandomPoints.Count > 0)
                        {
                            CurrenTargetType = TargetType.RandomPoint;
                            _randomPoint = BotRandomPoint.BotRandomPoints.OrderBy(p => (p.transform.position - transform.position).sqrMagnitude)
                            .ElementAt(UnityEngine.Random.Range(0, BotRandomPoint.BotRandomPoints.Count) / 2).transform;
                        }
                        else
                        {
                            // With no patrol points, the state is treated as reached so the
                            // machine moves on.
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_reached);
                            break;
                        }

                    }

                    // Squared 100: within 10 units, the point counts as reached.
                    if (Vector3.SqrMagnitude(transform.position - _randomPoint.position) < 100)
                    {
                        _fsm.ProcessEvent(FSMBot.FsmEvent.target_reached);
                        break;
                    }
                    // An alive, visible enemy within about 31.6 units (squared 1000) also ends the
                    // patrol. The return skips the dummy update for this frame.
                    for(int p = 0; p < CarScript.PlayersList.Count; p++)
                    {
                        var car = CarScript.PlayersList[p];
                        if (car.Team == Team || !car.damageable.isAlive || car.IsInvisible)
                        {
                            continue;
                        }
                        var distToNew = Vector3.SqrMagnitude(car.transform.position - transform.position);
                        if(distToNew < 1000)
                        {
                            _fsm.ProcessEvent(FSMBot.FsmEvent.target_reached);
                            return;
                        }
                    }
                    _targetDummy.position = _randomPoint.position;
                    break;
                case FSMBot.FsmState.MoveCloserToPlayer:
                    // CurrPriorityTransform was set on entering this state in OnChangeState; the
                    // target counts as reached inside 75 units.
                    var distance = Vector3.SqrMagnitude(transform.position - CurrPriorityTransform.position);
                    _targetDummy.position = CurrPriorityTransform.position;
                    if (distance < closeEnoughDist)
                    {
                        _fsm.ProcessEvent(FSMBot.FsmEvent.target_reached);
                    }

                    break;
                case FSMBot.FsmState.CollectBarrel:
                    // The barrel is done once it is destroyed or picked up by anyone; collected
                    // then moves the machine on.
                    if (_targetBarrel == null || _targetBarrel.transform == null || _targetBarrel.IsPickedUp)
                    {
                        _fsm.ProcessEvent(FSMBot.FsmEvent.collected);
                    }
                    else
                    {
                        _targetDummy.position = _targetBarrel.transform.position;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true unless some human car is within 150 units, so with no human cars at all it
        /// also returns true.
        /// </summary>
        private bool IsTooFarFromPlayer()
        {
            for(int p = 0; p < CarScript.PlayersList.Count; p++)
            {
                var playerro = CarScript.PlayersList[p];
                if (!playerro.IsBot)
                {
                    var distance = Vector3.SqrMagnitude(_carScript.transform.position - playerro.transform.position);
                    if (distance < tooFarDist)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called when [respawn].
        /// </summary>
        private void OnRespawn()
        {
            _fsm.ProcessEvent(FSMBot.FsmEvent.respawn);
        }

        private void OnCountdownStarted()
        {
            _fsm.ProcessEvent(FSMBot.FsmEvent.timeout);
        }

        /// <summary>
        /// Called when [damage].
        /// </summary>
        /// <param name="damagerViewId">The damager view id.</param>
        /// <param name="damageAmount">The damage amount.</param>
        /// <param name="isRam">if set to <c>true</c> [is ram].</param>
        private void OnDamage(int damagerViewId, float damageAmount, bool isRam)
        {
            // The attacker is looked up by network view id, and damage from teammates is ignored.
            var damagerCar = CarScript.GetByViewId(damagerViewId);
            if (damagerCar.Team == _carScript.Team)
            {
                return;
            }

            // Only a new attacker can change the target; repeated hits from the current target
            // change nothing.
            if (_targetCar != damagerCar)
            {
                //Если уже есть цель
                if (_targetCar != null)
                {
                    //Если сейчас идет бой с текущей целью, и она очень важна (кол-во фрагов), то не отвлекаемся
                    if (_fsm.state == FSMBot.FsmState.AttackTarget && _targetCar.CurrScore >= 3)
                    {
                        return;
                    }

                }

                // Bots never become targets through damage; only a human attacker pulls this bot
                // away.
                if (damagerCar.IsBot)
                    return;

                // The timestamp records when the attack on this car began.
                _targetCar = damagerCar;
                CurrenTargetType = TargetType.Car;
                _attackTargetTimestamp = Time.time;
                _fsm.ProcessEvent(FSMBot.FsmEvent.on_damage);
            }
        }

        public Team Team => _carScript.Team;

        /// <summary>
        /// Gets the priority target gp.
        /// </summary>
        /// <returns>Transform.</returns>
        private Transform GetPriorityTargetGP()
        {
            // Assumes exactly two teams, Alpha and Beta.
            Team enemyTeam = Team == Team.Alpha ? Team.Beta : Team.Alpha;

            // Grab Points ranking: enemy cars and, unless a team has reached MaxBarrels, pickups
            // are scored by distance. The lowest rank is chosen, and an attack or collect event is
            // fired for it.
            var enemyScore = _scoreboard.GetTeamScore(enemyTeam);
            var closeToWinAIHack = enemyScore >= MaxBarrels;
            var amICloseToWin = _scoreboard.GetTeamScore(Team) >= MaxBarrels;
            ratedTagets.Clear();
            for (int p = 0; p < CarScript.PlayersList.Count; p++)
            {
                var car = CarScript.PlayersList[p];
                if (car.Team == this.Team || !car.damageable.isAlive || car.IsInvisible)
                {
                    continue;
                }
                // Once the enemy team has MaxBarrels points, enemy cars whose CurrScore is 0 are
                // skipped.
                if (closeToWinAIHack && car.CurrScore == 0)
                {
                    continue;
                }

                int playerRealScore = _scoreboard.GetScore(car.UnitId);
                float rank = 0;
                Team checkTeam = Team == Team.Alpha ? Team.Alpha : Team.Beta;
                var teamScore = _scoreboard.GetTeamScore(checkTeam);
                float koef = _playerTeamBarrelSelectPriority;
                // Car rank is distance / 0.2. Cars not on the local player's team also get
                // (MaxBarrels - scoreboard score) * 30 added, so high scorers rank lower: at 40
                // units, score 4 gives 200 + 180 = 380, while score 10 gives 200.
                if (car.Team == CarScript.PlayerTeam)
                {
                    rank = GetPriorityValue(car.transform.position) / koef;
                }
                else
                {
                    rank = GetPriorityValue(car.transform.position) / koef + (MaxBarrels - playerRealScore) * 30;
                }
                ratedTagets.Add(new RatedTarget() { target = car.transform, rank = rank });
            }

            // Pickups are considered only while neither team has reached MaxBarrels.
            if (!closeToWinAIHack && !amICloseToWin)
            {
                // Walks backwards so that RemoveAt does not shift entries that are still to be
                // checked.
                for (int i = _highPriorityPickupItems.Count - 1; i >= 0; i--)
                {
                    var highPriorityPickup = _highPriorityPickupItems[i];
                    if (highPriorityPickup.IsPickedUp)
                    {
                        _highPriorityPickupItems.RemoveAt(i);
                    }
                }
                if (_highPriorityPickupItems.Count > 0)
                {
                    ratedTagets.Add(new RatedTarget() { target = _highPriorityPickupItems[0].transform, rank = 0 });
                }

                foreach (var pickup in PickupItem.AllPickupItems)
                {
                    // Skips hidden pickups and any pickup already chosen by a bot of this team.
                    // Bots includes this bot, so its own current target is skipped too.
                    if (!pickup.gameObject.activeSelf || AnyBotHasThisTarget(pickup.transform))
                    {
                        continue;
                    }
                    float rank = GetPriorityValue(pickup.transform.position);
                    // A bot on the local player's team holding more than 2 points ranks pickups
                    // four times higher: a pickup 50 units away ranks 200.
                    if (Team == CarScript.PlayerTeam && _carScript.CurrScore > 2)
                    {
                        rank *= 4;
                    }
                    ratedTagets.Add(new RatedTarget() { target = pickup.transform, rank = rank });
                }
            }

            if (ratedTagets.Count == 0)
                return null;

            // Minimum search with strict <, so on equal ranks the earliest entry wins, in the
            // order cars, dropped pickup, other pickups.
            RatedTarget min = new RatedTarget() { rank = int.MaxValue };
            for (int i = 0; i < ratedTagets.Count; i++)
            {
                var target = ratedTagets[i];
                if (target.rank < min.rank)
                {
                    min = ratedTagets[i];
                }
            }
            CurrPriorityTransform = min.target;

            // The chosen transform is checked for both components, and whichever it has decides
            // whether attack or collect is fired. These events run while OnChangeState is still
            // handling ChooseTarget.
            var carComponent = CurrPriorityTransform.GetComponent<CarScript>();
            if (carComponent != null)
            {
                CurrenTargetType = TargetType.Car;
                _targetCar = carComponent;

                _attackTargetTimestamp = Time.time;
                _fsm.ProcessEvent(FSMBot.FsmEvent.attack);
            }

            var barrel = CurrPriorityTransform.GetComponent<PickupItem>();
            if (barrel != null)
            {
                CurrenTargetType = TargetType.Barrel;
                _targetBarrel = barrel;
                _fsm.ProcessEvent(FSMBot.FsmEvent.collect);
            }
            return CurrPriorityTransform;
        }

        /// <summary>
        /// Gets the priority target tdm.
        /// </summary>
        /// <returns>Transform.</returns>
        private Transform GetPriorityTargetTDM(bool grapPickups = true)
        {
            // Deathmatch ranking: an enemy car's rank is its distance times its health, so nearer
            // and weaker cars win. Passing false for grapPickups leaves pickups out.
            ratedTagets.Clear();
            for (int p = 0; p < CarScript.PlayersList.Count; p++)
            {
                var car = CarScript.PlayersList[p];
                if (car.Team == this.Team || !car.damageable.isAlive || car.IsInvisible)
                {
                    continue;
                }
                var rank = GetPriorityValue(car.transform.position);
                rank *= car.damageable.Health;
                // While MatchesWon is below 4, the local player ranks 0 if no bot of this team
                // targets it yet, this bot included; otherwise its rank is multiplied by 1000.
                if (car == CarScript.Player && _expModule.MatchesWon < 4)
                {
                    if (!AnyBotHasThisTarget(car.transform))
                    {
                        rank = 0;
                    }
                    else
                    {
                        rank *= 1000;
                    }
                }
                ratedTagets.Add(new RatedTarget() { target = car.transform, rank = rank });
            }
            // Pickups join the list only after more than 3 won matches and when grapPickups is
            // true.
            if (_expModule.MatchesWon > 3)
                if (grapPickups)
                {
                    foreach (var pickup in PickupItem.AllPickupItems)
                    {
                        if (!pickup.gameObject.activeSelf || AnyBotHasThisTarget(pickup.transform))
                        {
                            continue;
                        }
                        float rank = GetPriorityValue(pickup.transform.position);
                        // A Health pickup's rank is multiplied by twice this bot's own health, so
                        // it ranks lower, and therefore better, as the bot is hurt. Damage pickups
                        // are halved and barriers quartered: a barrier at 80 units ranks 20.
                        if (pickup._pickableType == PickableType.Health)
                        {
                            rank *= 2 * _carScript.damageable.Health;
                        }
                        if (pickup._pickableType == PickableType.DamageIncreace)
                        {
                            rank = rank / 2;
                        }
                        if (pickup._pickableType == PickableType.Barrier)
                        {
                            rank = rank / 4;
                        }
                        ratedTagets.Add(new RatedTarget() { target = pickup.transform, rank = rank });
                    }
                }
            if (ratedTagets.Count == 0)
                return null;
             // Same selection as in GetPriorityTargetGP: strict < means the earliest entry wins
             // ties, and the chosen object's component decides between attack and collect.
             RatedTarget min = new RatedTarget() { rank = int.MaxValue };
            for (int i = 0; i < ratedTagets.Count; i++)
            {
                var target = ratedTagets[i];
                if (target.rank < min.rank)
                {
                    min = ratedTagets[i];
                }
            }
            CurrPriorityTransform = min.target;

            var carComponent = CurrPriorityTransform.GetComponent<CarScript>();
            if (carComponent != null)
            {
                CurrenTargetType = TargetType.Car;
                _targetCar = carComponent;

                _attackTargetTimestamp = Time.time;
                _fsm.ProcessEvent(FSMBot.FsmEvent.attack);
            }

            var barrel = CurrPriorityTransform.GetComponent<PickupItem>();
            if (barrel != null)
            {
                CurrenTargetType = TargetType.Barrel;
                _targetBarrel = barrel;
                _fsm.ProcessEvent(FSMBot.FsmEvent.collect);
            }
            return CurrPriorityTransform;
        }

        private bool AnyBotHasThisTarget(Transform tr)
        {
            // True when any registered bot of this team, this one included, has tr as its
            // CurrPriorityTransform.
            for (int i = 0; i < Bots.Count; i++)
            {
                var bot = Bots[i];
                if (bot.Team == Team && bot.CurrPriorityTransform == tr)
                {
                    return true;
                }
            }
            return false;
        }

        private float GetPriorityValue(Vector3 position)
        {
            // Plain distance, not squared; the ranking code multiplies or divides this value.
            return (Vector3.Distance(transform.position, position));
        }      

        private void Update()
        {
            // Runs the FSM only when a game mode is set, this client owns the car's PhotonView,
            // and the car is alive.
            if (GameModePicker.GameMode == GameMode.None)
            {
                return;
            }
            if (!_carScript.photonView.isMine)
            {
                return;
            }


            if (!_carScript.damageable.isAlive)
            {
                return;
            }
            UpdateFSM();
        }

        private void OnDestroy()
        {
            // Undoes every subscription made in Start, including the static
            // Damageable.OnSomebodyDied, which would otherwise keep this destroyed bot referenced,
            // and destroys the separate dummy object.
            Bots.Remove(this);
            _damageable.OnBirth -= OnRespawn;
            _damageable.OnDamage -= OnDamage;
            _fsm.OnEnterState -= OnChangeState;
            Damageable.OnSomebodyDied -= OnSomebodyDied;
            if (GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null)
            {
                GameModePicker.instance.GameModeObject.OnCountdownStart -= OnCountdownStarted;
            }

            if (_targetDummy != null && _targetDummy.gameObject != null)
            {
                GameObject.Destroy(_targetDummy.gameObject);
            }

        }
    }
}
