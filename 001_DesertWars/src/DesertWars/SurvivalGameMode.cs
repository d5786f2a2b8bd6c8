/*
 * Runs a survival match. Setup creates the wave controller and reads the pre-match delay, and
 * match start launches one main coroutine that counts down and then plays waves forever from the
 * controller's endless sequence. Each wave replaces the pickups, spawns its bots while fewer than
 * five are alive, waits until none remain, then lays out cooldown pickups and counts down.
 * SpawnBot and OnBotDeath share the alive counter that gates spawning. The player's death stops
 * the loop and ends the match with the bot team as the winner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrandPrix_PC;
using DraviBex.SharedLogic.Modules;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using WaitForSeconds = UnityEngine.WaitForSeconds;

namespace DesertWars
{
    public class SurvivalGameMode : GameModeBase
    {
        private bool _isDropItemsAllowed;
        private global::GameMode _mode;
        [Dependency] private NamesHolderRegistry _namesHolderRegistry;
        [Dependency] private DraviBex.SharedLogic.Definitions _defs;
        private SurvWaveController _waveController;
        /// <summary>
        /// SpawnBot raises this only once a bot is fully set up, and OnBotDeath lowers it;
        /// SpawnWave reads it to cap live bots and to wait for the wave to be cleared.
        /// </summary>
        private int _botsAlive = 0;
        private IEnumerator<SurvWave> _waveEnumerator;
        private Coroutine _mainLoop;
        private List<GameObject> bots = new List<GameObject>();
        /// <summary>
        /// Seconds of the opening countdown, replaced in SafeStart by the PrematchDelay setting
        /// when one is defined.
        /// </summary>
        private int _matchStartDelay = 5;
        /// <summary>
        /// Holds the pickups spawned by SpawnPickableObject so that RemovePickups can destroy them
        /// between phases.
        /// </summary>
        private List<GameObject> _pickups = new List<GameObject>();

        public override bool IsDropItemsAllowed
        {
            get { return _isDropItemsAllowed; }
        }

        public override global::GameMode Mode
        {
            get { return global::GameMode.Survival; }
        }

        public override void OnPlayerDeath()
        {
            // The loop is set only once the match has started, so a death before then skips the
            // stop.
            if (_mainLoop != null)
            {
                this.StopCoroutine(this._mainLoop);
            }
            this.StateFinishMatch(new TestPlugins.DesertWars.Protobuff.FinishMatch()
            {
                GiveRevenue = true,
                Winner = TestPlugins.DesertWars.Protobuff.Team.Beta
            });
        }

        public override void OnPlayerRespawn()
        {
        }

        protected override void StateStartMatch(TestPlugins.DesertWars.Protobuff.StartMatch startMatch)
        {
            base.StateStartMatch(startMatch);
            // This needs SafeStart to have created _waveController, because Run reads it after the
            // countdown.
            _mainLoop = this.StartCoroutine(Run());
        }

        protected override void SafeStart()
        {
            base.SafeStart();

            // Fills the injected registry and definitions; the wave controller injects its own
            // dependencies.
            ContainerHolder.Container.BuildUp(this);

            _waveController = new SurvWaveController();

            _matchStartDelay = _waveController.GetSetting("PrematchDelay", _matchStartDelay);
        }

        protected override void StateSpawnPickable(TestPlugins.DesertWars.Protobuff.SpawnPickable spawnPickable)
        {
            base.StateSpawnPickable(spawnPickable);
            SpawnPickableObject(spawnPickable, true);
        }

        protected override void StateCountdownTick(CountdownTick countdownTick)
        {
            base.StateCountdownTick(countdownTick);
            _hud.SetStatusText("Grab pickups");
        }

        private void SpawnPickableObject(TestPlugins.DesertWars.Protobuff.SpawnPickable spawnPickable, bool impulse = false)
        {
            // Pickups are created as networked scene objects, so only the master client spawns
            // them.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            if (!IsSpawnPickupsAllowed())
            {
                return;
            }


            // A random direction in the ground plane, scaled to length 0.5, so each pickup is
            // instantiated half a unit away from its spawn point.
            Vector2 randomDirection = Random.insideUnitCircle.normalized * 0.5f;
            Vector3 direction = new Vector3(randomDirection.x, 0, randomDirection.y);

          

            // -1 means one pickup on every spawn point of that type.
            if (spawnPickable.PickupSpawnpointId == -1)
            {
                // Spawn one pickup on every spawn point that matches the pickup type
                CubeSpawnPoint[] availableSpawnPoints = _cubeSpawnPoints.Where(s => s.type == spawnPickable.Type).ToArray();
                
                string prefabName = GetPickupPrefabName(spawnPickable.Type);
                for (int j = 0; j < availableSpawnPoints.Length; j++)
                {
                    GameObject pickupGO = PhotonNetwork.InstantiateSceneObject(prefabName, availableSpawnPoints[j].transform.position + direction, Quaternion.identity, 0, null);
                    PickupItem pickupItem = pickupGO.GetComponent<PickupItem>();
                    // The stored id is the index in the full _cubeSpawnPoints array, not in the
                    // filtered one, which matches the ids used by the other branch.
                    pickupItem.spawnPointId = Array.IndexOf(_cubeSpawnPoints, availableSpawnPoints[j]);
                    _pickups.Add(pickupGO);

                    pickupItem.Drop(availableSpawnPoints[j].transform.position, false, true, impulse);

                    _spawnPointAvailability[availableSpawnPoints[j]] = false;

                }

            }
            else
            {
                // Any id other than -1 indexes _cubeSpawnPoints directly, and an id outside the
                // array throws.
                var spawnPoint = _cubeSpawnPoints[spawnPickable.PickupSpawnpointId];
                // Spawn pickup on certain spawn point
                string prefabName = GetPickupPrefabName(spawnPickable.Type);
                GameObject pickupGO = PhotonNetwork.InstantiateSceneObject(prefabName, spawnPoint.transform.position + direction, Quaternion.identity, 0, null);
                PickupItem pickupItem = pickupGO.GetComponent<PickupItem>();
                pickupItem.spawnPointId = spawnPickable.PickupSpawnpointId;
                _pickups.Add(pickupGO);
                pickupItem.Drop(spawnPoint.transform.position, false, true, impulse);

                _spawnPointAvailability[spawnPoint] = false;

            }
        }

        protected override void OnServerMessage(DesertWarsServerMessage message)
        {
            base.OnServerMessage(message);
            // Only wave-spawned messages update the HUD here; all other messages are left to the
            // base class.
            if (message.WaveSpawned != null)
            {
                this._hudMessage.SetBigText(string.Empty, 0f);
                _hud.SetStatusText("Wave " + message.WaveSpawned.WaveCount);
            }
        }

        private IEnumerator SpawnWave()
        {
            // Once the defined waves are used up, the enumerator never ends, so the result of
            // MoveNext is not checked.
            _waveEnumerator.MoveNext();
            var wave = _waveEnumerator.Current;
            var botPos = 0;
            this._hudMessage.SetBigText(string.Empty, 0f);
            _hud.SetStatusText("Wave "+wave.WaveNo);
            RemovePickups();
            SpawnPickups(wave.BattlePickups);
            while (botPos < wave.Bots.Length)
            {
                // Yielding SpawnBot waits until that bot is set up and counted, so the count is
                // current at the next check. With eight bots, five spawn back to back, then the
                // loop polls every half second until a death drops the count to four.
                if (_botsAlive < 5)
                {
                    var bot = wave.Bots[botPos++];
                    var spawn = this._spawnPoints.GetSpawnPoint(Team.Beta, bot.SpawnPoint);
                    yield return this.SpawnBot(bot.CarState, spawn.position, spawn.rotation, bot.HitPointK, bot.DamegeK);
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                }
            }
            // The cooldown starts only after every bot of the wave has been destroyed.
            while (_botsAlive>0)
            {
                yield return new WaitForSeconds(0.5f);
            }
            RemovePickups();
            SpawnPickups(wave.CooldownPickups);
            // CooldownDuration is used as whole seconds of countdown.
            yield return Countdown(wave.CooldownDuration, "Grab pickups");
        }

        private void RemovePickups()
        {
            foreach (var pickup in _pickups)
            {
                // Pickups that were already collected or destroyed compare equal to null in Unity
                // and are skipped.
                if (pickup != null)
                {
                    PhotonNetwork.Destroy(pickup.GetComponent<PhotonView>());
                }
            }
            _pickups.Clear();
        }

        private void SpawnPickups(SurvPickup[] pickups)
        {
            foreach (var pickup in pickups)
            {
                // The pickup's type string must match a PickableType member name, or Enum.Parse
                // throws.
                var type = (TestPlugins.DesertWars.Protobuff.PickableType) Enum.Parse(typeof(TestPlugins.DesertWars.Protobuff.PickableType), pickup.Type);
                var spawn = new TestPlugins.DesertWars.Protobuff.SpawnPickable();
                spawn.Type = type;
                spawn.Amount = 1;
                // A value of -1 spreads the pickup over every spawn point of its type, and impulse
                // stays false for these wave pickups.
                spawn.PickupSpawnpointId = pickup.SpawnPoint;
                SpawnPickableObject(spawn);
            }
        }

        private IEnumerator Countdown(int seconds, string message)
        {
            _hud.SetStatusText(message);
            // Shows one tick per second from the start value down to 1; for example, 3 shows 3, 2,
            // 1 over three seconds, and zero or less shows nothing.
            while (seconds > 0)
            {
                this._hudMessage.SetCountdownTick(seconds.ToString(), true);
                seconds--;
                yield return new WaitForSeconds(1f);
            }
            this._hudMessage.SetCountdownTick(string.Empty);
        }

        private IEnumerator Run()
        {
            yield return Countdown(_matchStartDelay, "Prepare");
            // The enumerator is created only after the opening countdown, so the first wave begins
            // when the countdown ends. The loop never exits and is stopped only from
            // OnPlayerDeath.
            _waveEnumerator = _waveController.InfiniteWaves();
            while (true)
            {
                yield return SpawnWave();
            }
        }

        private IEnumerator SpawnBot(CarState botCarState, Vector3 position, Quaternion rotation, float maxHealth = 0f, float damage = 0f, int lives = 1)
        {
            // The bot car is instantiated locally, then given this player as owner and a newly
            // allocated network view id.
            GameObject botGo = Object.Instantiate(Resources.Load("Car")) as GameObject;
            bots.Add(botGo);
            PhotonView view = botGo.GetComponent<PhotonView>();
            view.ownerId = PhotonNetwork.player.ID;
            view.viewID = PhotonNetwork.AllocateViewID();
            _namesHolderRegistry.RegisterUnit(view.viewID, _localizationData.Get("Enemy"));
            CarScript botCar = botGo.GetComponent<CarScript>();
            botCar.UnitId = view.viewID;
            // OnBotDeath lowers the alive count when the car's damageable is destroyed.
            botCar.damageable.OnDestroyObject += () => OnBotDeath(botCar);
            botCar.SpawnCar(botCarState, Team.Beta, 0, true);
            botCar.Lives = lives;
            botCar.transform.position = position;
            botCar.transform.rotation = rotation;

            BotBrain botBrain = botCar.GetComponent<BotBrain>();
            // Polls once per frame until a BotBrain component is present, before enabling the
            // driving components.
            while (botBrain == null)
            {
                botBrain = botCar.GetComponent<BotBrain>();
                yield return null;
            }
            VehicleBotInput vbc = botGo.GetComponent<VehicleBotInput>();
            vbc.enabled = true;

            EVP.VehicleController vc = botGo.GetComponent<EVP.VehicleController>();
            vc.throttleInput = 0;
            vc.brakeInput = 0;
            vc.steerInput = 0;

            TargetSelector targetSelector = botCar.GetComponentInChildren<TargetSelector>();
            targetSelector.enabled = true;

            VehiclePath vehiclePath = botCar.GetComponentInChildren<VehiclePath>();
            vehiclePath.enabled = true;

            // Zero leaves the car's own hitpoints. Otherwise both current and maximum hitpoints
            // become the multiplier times the upgrade's base value, for example 1.2 × 500 = 600.
            if (maxHealth > 0)
            {
                var upgradeDef = _defs.CarUpgradeDefDict[botCarState.UpgradeId];
                botCar.damageable.hitpoints = botCar.damageable.maxHitpoints = maxHealth * upgradeDef.HitPoints;
            }

            if (damage > 0)
            {
                // The weapon's damage times the multiplier, e.g. 1.5 × 30 = 45.
                botCar.WeaponController.DamageKoeff = damage;
            }

            // The bot is counted only at the end, after the frame waits above, so SpawnWave sees
            // it once its setup is done.
            _botsAlive++;
        }

        private void OnBotDeath(CarScript car)
        {
            // Destroys the car object and frees a slot under SpawnWave's cap of five live bots.
            Destroy(car.gameObject);
            _botsAlive--;
        }
    }
}
