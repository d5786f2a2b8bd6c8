/*
 * Collects the child spawn points by team and spawns the local player's car when the server
 * assigns it a spawn point. SafeStart injects dependencies and starts Init. Init waits until the
 * game mode has switched and every GameModeDependent child reports Initialized; only then does it
 * gather the points, subscribe to server messages and set Initialized. A SpawnPlayer message for
 * the local player's ID destroys any existing player car and network-instantiates a new "Car".
 * SurvBot bundles a CarState built from upgrade definitions with two multipliers and a spawn point
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using DraviBex.SharedLogic.Modules;
using DraviBex.UniversalSerializer;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class SpawnPoints : InitableMonoBehaviour
    {
        [Dependency]private CarsModule _carsModule;
        [Dependency]private PhotonServerInterface _photonServerInterface;

        public bool Initialized { get; private set; }

        private bool _isWaitingForSpawnPoint = false;

        private SpawnPoint[] Points;
        private Dictionary<Team, SpawnPoint[]> TeamPoints = new Dictionary<Team, SpawnPoint[]>();
        public SpawnForceField[] ForceFields;

        protected override void SafeStart()
        {
            base.SafeStart();
            // BuildUp fills the [Dependency] fields, including _photonServerInterface, which Init
            // later subscribes through.
            ContainerHolder.Container.BuildUp(this);
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            while (!GameModePicker.IsGameModeSwitched)
            {
                yield return null;
            }
            // The dependents are read once, so components added later are not waited for.
            var deps = GetComponentsInChildren<GameModeDependent>();
            while (deps.Any(a => !a.Initialized))
            {
                yield return null;
            }

            // GetComponentsInChildren skips inactive children by default. Points whose team is
            // neither Alpha nor Beta land in neither array.
            Points = GetComponentsInChildren<SpawnPoint>();
            TeamPoints[Team.Alpha] = Points.Where(x => x.Team == Team.Alpha).ToArray();
            TeamPoints[Team.Beta] = Points.Where(x => x.Team == Team.Beta).ToArray();
            
            // Subscription happens only here, so spawn messages that arrive before Init finishes
            // are not handled by this component.
            _photonServerInterface.OnServerMessage += OnServerMessage;
            Initialized = true;
        }

        private void OnServerMessage(DesertWarsServerMessage message)
        {
            if (message.SpawnPlayer != null)
            {
                var spawnPlayer = message.SpawnPlayer;
                OnSpawnPointChose(spawnPlayer.PlayerId, (byte) spawnPlayer.Team, spawnPlayer.SpawnPointIndex);
            }
        }

        private void OnDestroy()
        {
            _photonServerInterface.OnServerMessage -= OnServerMessage;
        }

        public void OnSpawnPointChose(int playerId, byte teamByte, int spawnPointIndex)
        {
            // Spawn messages for other players' IDs are ignored here.
            if (playerId == PhotonNetwork.player.ID)
            {
                _isWaitingForSpawnPoint = false;
                if (CarScript.Player != null)
                {
                    Debug.LogError("CarSctipt.Player already exists!");
                    CarScript.Player.DestroyCar();
                }
                var carStates = new CarStateList()
                {
                    CarStates = CarScript.GetPlayerSquad(),
                };
                // The instantiation data order is: serialized CarStateList, team byte, spawn point
                // index, false, player name. Whatever reads it must use the same order.
                PhotonNetwork.Instantiate("Car", Vector3.zero, Quaternion.identity, 0, 
                    new object[] { MessagePackSerializer.Serialize(carStates),  teamByte, spawnPointIndex, false, PhotonNetwork.playerName });
            }
        }

        public Transform GetSpawnPoint(Team team, int index)
        {
            // Throws if the team is not Alpha or Beta, if it is called before Init, or if the
            // index is outside that team's array.
            return TeamPoints[team][index].transform;
        }

        public void SetupIgnoreCollision(GameObject carGo, Team team)
        {
        }
    }

    /// <summary>
    /// A constructor for a struct with an auto-property must chain ": this()" before it assigns
    /// that property, as the constructor below does.
    /// </summary>
    struct SurvBot
    {
        public SurvBot(CarUpgradeDef carUpgrade, WeaponUpgradeDef weaponUpgrade, float hpK, float dmgK, int spawnPoint)
            : this()
        {
            CarState = new CarState()
            {
                CarId = carUpgrade.ItemId,
                UpgradeId = carUpgrade.Id,
                MainWeaponId = weaponUpgrade.ItemId,
                MainWeaponUpgradeId = weaponUpgrade.Id
            };
            HitPointK = hpK;
            DamegeK = dmgK;
            SpawnPoint = spawnPoint;
        }

        public CarState CarState { get; private set; }
        public float HitPointK;
        public float DamegeK;
        public int SpawnPoint;
    }
}
