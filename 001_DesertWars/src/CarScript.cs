/*
 * Runs one networked vehicle in a Photon match. The vehicle can be the local player's car, a bot,
 * or a puppet that mirrors a remote owner. Instantiation data delivers the squad's car states, and
 * SpawnCar applies the first of them to the body, weapon, damageable and vehicle physics. Start
 * then wires damage events, HUD widgets, input or bot brain according to who owns the view.
 * Coroutines drive skill charging, pickups, slowdowns, invincibility and the death-to-respawn
 * cycle, and they all record their effects in currentEffects. Alive cars and lives are shared
 * through room custom properties, and the static PlayersList lets any car look up the others by
 * view id or unit id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DesertWars;
using MessagePack;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using Photon;
using DraviBex;
using DraviBex.UI;
using Stores;
using UnityEngine;
using UnityEngine.SceneManagement;
using DraviBex.SharedLogicClient;
using System;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;

public class CarScript : PunBehaviour
{
    /// <summary>
    /// Every field marked Dependency is filled by ContainerHolder.Container.BuildUp, which Awake
    /// and Start both call.
    /// </summary>
    [Dependency] private BattleResultsCollector _battleResultsCollector;
    [Dependency] private PhotonServerInterface _photonServerInterface;
    [Dependency] private Definitions _definitions;
    [Dependency] private HUD _hud;
    [Dependency] private Gui _gui;
    [Dependency] private SpawnPoints _spawnPoints;
    [Dependency] private CarsModule _carsModule;
    [Dependency] private ScoreboardStateHolder _scoreboardStateHolder;
    [Dependency] private WeaponsModule _weaponsModule;
    [Dependency] private ExperienceModule _experienceModule;
    [Dependency] private TutorialModule _tutorialModule;
    
    [Header("UI")]
    [SerializeField]
    private Widget3dSpawner _healthbarSpawner;
    [SerializeField]
    private Widget3dSpawner _targetMarkerSpawner;
    [SerializeField]
    private Widget3dSpawner _targetOffscreenIndicatorSpawner;
    
    /// <summary>
    /// Set by SpawnCar from the instantiation data; team comparisons elsewhere in this class use it
    /// to tell allies from enemies.
    /// </summary>
    public Team Team { get; set; }
    
    /// <summary>
    /// Every effect active on this car, in the order added. AddEffect and RemoveEffect maintain it
    /// and mirror changes to the HUD for the main player. The list is emptied by OnDeathReset.
    /// </summary>
    public List<Effect> currentEffects = new List<Effect>();
    /// <summary>
    /// Static registry of live cars. A car joins in Start, unless it is in the "Main" scene, and
    /// leaves in OnDestroy. GetByViewId, GetByUnitId, Enemies, Teammates and the spectator camera
    /// all scan it.
    /// </summary>
    public static List<CarScript> PlayersList = new List<CarScript>();
    /// <summary>
    /// Only the main player's Update touches this list: it subtracts frame time from each entry and
    /// drops entries whose Time falls to zero or below.
    /// </summary>
    public static List<RecentlyDamagedPlayer> RecentlyDamagedPlayers = new List<RecentlyDamagedPlayer> ();
    /// <summary>
    /// Read in Start for the main player: when true, the car gets a bot brain instead of standard
    /// vehicle input.
    /// </summary>
    public static bool PlayerControlledByAI = false;
    /// <summary>
    /// True until OnMatchStarted. While it holds, deaths cost no lives and a newly selected car is
    /// not hidden. The main player's OnDestroy sets it back to true.
    /// </summary>
    public static bool IsBeforeMatch = true;

    [Header("Damage system")]
    [SerializeField]
    public Damageable damageable;
    [SerializeField]
    private PickupDropOnDestroy _pickupDropOnDestroy;

    [Header("Edy physics")]
    [SerializeField]
    public EVP.VehicleController _vehicleController;
    [SerializeField]
    private EVP.VehicleDamage _vehicleDamage;
    
    [SerializeField]
    private GameObject _vehicleAudio;
    [SerializeField]
    private EVP.VehicleAudio _vehicleAudioScript;

    [SerializeField]
    private Rigidbody _rigidbody;
    [SerializeField]
    private CarRestoreScript _carRestoreScript;

    [SerializeField]
    private CarGravityController _carGravityController;
    [SerializeField]
    private CollisionChecker _collisionChecker;

    [Header("Weapons")]
    public Forge3D.F3DFXController WeaponController;

    [Header("Dependent behaviours")]
    [SerializeField]
    private UnityEngine.MonoBehaviour[] _disableOnPuppet;
    /// <summary>
    /// IsCarFlying reads isGrounded from these colliders.
    /// </summary>
    [SerializeField]
    private WheelCollider[] _wheelColliders;
    [SerializeField]
    private PuppetWheelsController _puppetWheels;
    [SerializeField]
    private OwnerNicknameHolder _nicknameHolder;

    public PhotonView PhotonView;
    /// <summary>
    /// SetupSpawn calls Teleport on it after moving the car, and OnDisconnected calls ForceTeleport
    /// on every car's view.
    /// </summary>
    private RigidbodyView _rigidbodyView;
    [Dependency]
    private CarsAbilitiesSettings _abilitiesSettings;

    public Projector ShadowProjector;

    /// <summary>
    /// The local human's car. It is assigned in OnPhotonInstantiate only for a locally owned,
    /// non-bot view, and cleared in OnDestroy; IsMainPlayer compares against it.
    /// </summary>
    public static CarScript Player;
    /// <summary>
    /// Copied from the main player's Team in Start. ApplyCarState uses it to scale noob bots, and
    /// CheckForVisibility uses it to pick between ally and enemy invisibility visuals.
    /// </summary>
    public static Team PlayerTeam;
    
    private HealthBar _healthbar;
    private OffscreenIndicator _offscreenIndicator;
    private bool _isBot;
    
    private BodyChanger _bodyChanger;

    [Header("Effects")]
    public AuraEffect aura;

    public Transform burnPoint;
    public GameObject healEffectPrefab;

    public ParticleSystem healEffect;
    public ParticleSystem fireEffect;

    /// <summary>
    /// Starts at int.MaxValue and is replaced in OnPhotonInstantiate by the number of distinct car
    /// ids. Each death counted in OnDeath subtracts one. Zero switches OnDeathReset to an
    /// open-ended respawn delay.
    /// </summary>
    public int Lives = int.MaxValue;
    
    public Renderer speedEffect;
    public Renderer shieldEffect;
    public Renderer invincibleEffect;

    /// <summary>
    /// Maps squad car id to whether that car is still alive. SetLocalPlayerState publishes it,
    /// SyncLocalPlayerState replaces it, and bots respawn in the first entry still true.
    /// </summary>
    public Dictionary <string, bool> CarsAlive = new Dictionary<string, bool>();
    
    /// <summary>
    /// Lazily finds the object tagged CameraController on first access and caches its component, so
    /// the scene must contain such an object before this is read.
    /// </summary>
    public EVP.VehicleCameraController CameraController
    {
        get
        {
            if (_camController == null)
            {
                GameObject camControllerObject = GameObject.FindGameObjectWithTag("CameraController");
                _camController = camControllerObject.GetComponent<EVP.VehicleCameraController>();
            }
            return _camController;
        }
    }

    private EVP.VehicleCameraController _camController;

    /// <summary>
    /// Searches inactive children too, because the smoke object is toggled with SetActive and may
    /// be inactive when first requested.
    /// </summary>
    private CarSmokeScript CarSmoke
    {
        get
        {
            if (_carSmoke == null)
            {
                _carSmoke = gameObject.GetComponentInChildren<CarSmokeScript>(true);
            }
            return _carSmoke;
        }
    }

    private CarSmokeScript _carSmoke;

    /// <summary>
    /// Pass-through to the turret's selector; SetPuppet and Start attach a TargetSelector component
    /// there when the car needs one.
    /// </summary>
    public TargetSelector TargetSelector
    {
        get { return WeaponController.TurretController.TargetSelector; }
        set { WeaponController.TurretController.TargetSelector = value; }
    }

    /// <summary>
    /// True only when no wheel collider is grounded. With an empty collider array the loop never
    /// runs and the result stays true.
    /// </summary>
    public bool IsCarFlying
    {
        get
        {
            bool result = true;
            for (int i = 0; i < _wheelColliders.Length; i++)
            {
                result = result && !_wheelColliders[i].isGrounded;
            }
            return result;
        }
    }

    private float _flightTimer;
    /// <summary>
    /// Update adds frame time to _flightTimer while the car is airborne; more than 0.75 s counts as
    /// a long flight for the flight-damage statistic.
    /// </summary>
    bool IsCarFlyingForLong { get { return _flightTimer > 0.75f; } }
    /// <summary>
    /// _owner is set when this client owns the view, when ownership is transferred here, or from
    /// synced player state. Until one of these happens it stays 0.
    /// </summary>
    public bool IsOwningThisCar { get { return _owner == PhotonNetwork.player.ID;  } }
    
    /// <summary>
    /// Set in OnPhotonInstantiate: a bot uses its view id and a player car uses the owner's actor
    /// number. Scoreboard lookups and GetByUnitId match on this value.
    /// </summary>
    public int UnitId;
    private int _owner;
    private int _spawnPointIndex;
    private CarType _carType;
    private Effect _effect;    
    private bool _isAbilityInitialized;
    private Coroutine _carAbilityCoroutine;
    private CarState _carState;
    
    public static Action PlayerCarLoaded;

    public bool IsDamageDealtInAir { get; set; }

    public bool IsSpectator { get; set; }

    /// <summary>
    /// True if any squad car is still flagged alive; an empty dictionary gives false.
    /// </summary>
    public bool HasCarsAlive()
    {
        return CarsAlive.Any(kv => kv.Value);
    }

    public string CurrentCarId
    {
        get { return _currentCarId; }
    }

    private string _currentCarId = string.Empty;
    /// <summary>
    /// Car states from the instantiation data, keyed by car id. ApplyStateView(string, bool)
    /// silently ignores ids missing from it.
    /// </summary>
    private Dictionary<string, CarState> _carStates = new Dictionary<string, CarState>();

    /// <summary>
    /// The room property key appends the view id to this prefix; view 1001 gives
    /// "PLAYER_STATE_1001".
    /// </summary>
    private string PLAYER_STATE_KEY = "PLAYER_STATE_";

    /// <summary>
    /// Holds this car's owner, alive map and lives for publishing. SyncLocalPlayerState replaces it
    /// with the copy read from the room.
    /// </summary>
    private PlayerState _playerStateCached = new PlayerState();

    [NonSerialized]
    public CarUpgradeDef _upgradeDef = new CarUpgradeDef();
    /// <summary>
    /// Weapon damage factor after the upgrade and the noob-bot scaling. Skill coroutines add and
    /// remove their boosts around it, and SetupAbilities restores it.
    /// </summary>
    float _baseDamageKoeff = 1;

    /// <summary>
    /// Overload charge accumulated by OnDamageDealt. Reaching 1 triggers the damage boost in
    /// ChargeForDamageBoost.
    /// </summary>
    float damageBoostCharge;
    /// <summary>
    /// Divisor that turns dealt damage into charge; ChargeForDamageBoost overwrites it with the
    /// skill's ChargeTarget.
    /// </summary>
    float damageBoostChargeTarget = 1.15f;
    Effect chargedExtraDmgEffect;
    /// <summary>
    /// Holds the skill's Boost once the ram charge is full. OnRam sets it back to zero when the
    /// charge is spent.
    /// </summary>
    public float RamDamageBoost;
    Effect chargedExtraRamDmgEffect;
    Effect chargePlasmaBoltsEffect;
    Effect AddBarrierPointsEffect;

    public static Action<int, CarScript> CarDeath;

    bool _invulReady = true;
    
    float extraDamageTime;
    Effect extraDmgEffect;

    Coroutine _slowdownCoroutine;

    [SerializeField]
    private Animation _invAnim;

    private Effect _invincibibleEffect;
    private Coroutine _invincibleEffectCoroutine;
    private Coroutine _invincibilityAnimation;
    private List<Renderer> _disabledRenderers = new List<Renderer>();

    private bool _isInvisible;

    private bool wasShadowCasterEnabled;

    CarFlaresScript _carFlares;

    private Coroutine shieldAnimation;

    /// <summary>
    /// These start at minimum values so that the first UpdateHealthBar call on a remote car pushes
    /// health, barrier and max health to the widget.
    /// </summary>
    float _lastRelativeHealthValue = float.MinValue;
    float _lastBarrierValue = float.MinValue;
    int _lastMaxHealth = int.MinValue;

    private BotBrain _botBrain;
    private float _timeUntilRespawn;

    public bool needReset;
    /// <summary>
    /// Index into the other cars used by the spectator camera in ResetAfterDeath, so the next
    /// search continues past the car last watched.
    /// </summary>
    int _lastSeenCarIndex;
    List<int> lastSeenCars = new List<int>();

    public static Action<CarScript> CarReset;

    private RespawnScreen _respawnScreen;

    private Coroutine _resetAfterDeath;

    /// <summary>
    /// Respawn delay that OnDeathReset passes to ResetAfterDeath. It is 2.4 after a skirmish start,
    /// 10 during preparation, and float.MaxValue once lives reach zero.
    /// </summary>
    float _resetAfterDeathTime = float.MaxValue;
    Effect IncreaseSpeedEffect;

    public int CurrScore;

    private bool isOnFire;
    private bool isHealed;

    /// <summary>
    /// One HealIcon effect per healer view id. Its progress is set to -1.5 on each heal and Update
    /// adds frame time, removing the icon at 0, so it lingers about 1.5 s after the last heal.
    /// </summary>
    private Dictionary<int, Effect> healEffects = new Dictionary<int, Effect>();

    /// <summary>
    /// Resolves dependencies and sibling components before any Photon callback can run.
    /// </summary>
    void Awake()
    {
        ContainerHolder.Container.BuildUp(this);

        _bodyChanger = GetComponent<BodyChanger>();
        _rigidbodyView = GetComponent<RigidbodyView>();
		// The collision checker is taken from the damageable's hit box, not from this object;
		// TurnOnColliderSafelyCr relies on it.
		_collisionChecker = damageable.hitBox.GetComponent<CollisionChecker>();

        // Rigidbody interpolation is turned off on iPhone builds and enabled on every other
        // platform.
        _rigidbody.interpolation = Application.platform != RuntimePlatform.IPhonePlayer ? RigidbodyInterpolation.Interpolate : RigidbodyInterpolation.None;
    }

    /// <summary>
    /// Sends the squad to the server as one client message, with cars in the order of
    /// CarsModule.CarsInSquad.
    /// </summary>
    public static void SendPlayerCars()
    {
        DesertWarsClientMessage msg = new DesertWarsClientMessage()
        {
            PlayerCars = GetPlayerSquad().ToArray()
        };
        PhotonServerInterface.SendMessageToServer(msg);
    }

    /// <summary>
    /// Static, so it resolves CarsModule from the container directly. It returns one cloned state
    /// per squad car id, in squad order; an empty squad gives an empty list.
    /// </summary>
    public static List<CarState> GetPlayerSquad()
    {
        List<CarState> res = new List<CarState>();
        var cm = ContainerHolder.Container.Resolve<CarsModule>();

        foreach (var carId in cm.CarsInSquad)
        {
            res.Add(cm.GetCarStateCloneByCarId(carId));
        }

        return res;
    }

    /// <summary>
    /// Reads the instantiation data: [0] is a MessagePack CarStateList, [1] the Team, [2] the spawn
    /// point index and [3] the bot flag. Both dictionaries are rebuilt from scratch, the first
    /// state is spawned, and then the effects, layers, unit id and owner are set up.
    /// </summary>
    public override void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        base.OnPhotonInstantiate(info);

        Debug.LogWarning("OnPhotonInstantiate carscript");

        object[] instantiationData = PhotonView.instantiationData;

        byte[] carStateData = (byte[]) instantiationData[0];
        var team = (Team) instantiationData[1];

        CarsAlive.Clear();
        _carStates.Clear();
        var carStates = MessagePackSerializer.Deserialize<CarStateList>(carStateData).CarStates;

        // Only the first state of each car id is kept. States A, B, A give two entries and Lives
        // 2.
        foreach (var state in carStates)
        {
            if (!CarsAlive.ContainsKey(state.CarId))
            {
                CarsAlive[state.CarId] = true;
                _carStates[state.CarId] = state;
            }
        }

        Lives = _carStates.Count;

        bool isBot = (bool)instantiationData[3];
        // A locally owned bot view is not made the Player; only a human-owned local view is.
        if (PhotonView.isMine && !isBot)
        {
            Player = this;
            
        }

        // The first deserialized state is the starting car, so the list must not be empty.
        _currentCarId = carStates[0].CarId;

        SpawnCar(carStates[0], team, (int)instantiationData[2], isBot);
        
        // The heal and fire particle shapes are scaled to the body's bounding box, which is why
        // this must follow SpawnCar, where BodyChanger applies the body.
        Bounds bounds = _bodyChanger.GetBoundingBox();
        var shape = healEffect.shape;
        shape.scale = new Vector3(bounds.size.y, bounds.size.x, 1);

        shape = fireEffect.shape;
        shape.scale = new Vector3(bounds.size.y, bounds.size.x, 1);

        int carLayer = LayerMask.NameToLayer("Car");
        // The true argument includes inactive children, so objects enabled later also end up on
        // the Car layer.
        Transform[] allTransforms = gameObject.GetComponentsInChildren<Transform>(true);        
        foreach (Transform  t in allTransforms)
        {
            t.gameObject.layer = carLayer;
        }
        UnitId = isBot ? PhotonView.viewID : PhotonView.OwnerActorNr;

        _nicknameHolder.Init(this);

        // Only the owning client records the owner and publishes the state; other clients receive
        // it through SyncLocalPlayerState.
        if (photonView.isMine)
        {
            _owner = photonView.OwnerActorNr;
            SetLocalPlayerState();
        }
    }

    /// <summary>
    /// Publishes owner, alive map and lives under the prefix plus view id. CarsAlive is stored by
    /// reference, so the cached state and the field share one dictionary until a sync replaces it.
    /// </summary>
    void SetLocalPlayerState()
    {
        _playerStateCached.Owner = _owner;
        _playerStateCached.CarsAlive = CarsAlive;
        _playerStateCached.Lives = Lives;

        Room room = PhotonNetwork.room;
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();

        properties.Add(PLAYER_STATE_KEY + ViewId, _playerStateCached);

        room.SetCustomProperties(properties);
    }

    /// <summary>
    /// Returns null when the room has no entry for this view, or when the stored value is not a
    /// PlayerState.
    /// </summary>
    PlayerState GetPlayerState(int viewId)
    {
        object result;
        if (PhotonNetwork.room.CustomProperties.TryGetValue(PLAYER_STATE_KEY + viewId, out result))
        {
            return result as PlayerState;
        }

        return null;
    }

    /// <summary>
    /// Pulls the published state into every registered car. A car without a room entry yet keeps
    /// its own state.
    /// </summary>
    public static void SyncPlayerStates()
    {
        foreach (CarScript car in PlayersList)
        {
            car.SyncLocalPlayerState();
        }
    }
    
    void SyncLocalPlayerState()
    {
        // GetPlayerState returns null while the property is not present yet: the car keeps its
        // state until then.
        PlayerState playerState = GetPlayerState(photonView.viewID);
        if (playerState == null)
        {
            return;
        }
        _playerStateCached = playerState;

        _owner = _playerStateCached.Owner;
        CarsAlive = _playerStateCached.CarsAlive;
        Lives = _playerStateCached.Lives;
    }

    /// <summary>
    /// ResetAfterDeath(0, 2.4) sets the countdown to 0 - 2.4 = -2.4. Both wait loops are skipped,
    /// so the car is moved to its spawn and finishes the reset at once.
    /// </summary>
    public void OnSkirmishStarted()
    {
        _resetAfterDeathTime = 2.4f;

        if (_resetAfterDeath != null)
        {
            StopCoroutine(_resetAfterDeath);
        }
        _resetAfterDeath = StartCoroutine(ResetAfterDeath(0, 2.4f));
    }

    /// <summary>
    /// ResetAfterDeath(10, 0) skips the effect wait and moves the car at once. It then counts 10 s,
    /// or until ResetTimer zeroes the countdown, before finishing the reset.
    /// </summary>
    public void OnPrepareToStart()
    {
        _resetAfterDeathTime = 10f;

        if (IsMainPlayer)
        {
            ResetCameraAndHud();
        }

        if (_resetAfterDeath != null)
        {
            StopCoroutine(_resetAfterDeath);
        }
        _resetAfterDeath = StartCoroutine(ResetAfterDeath(_resetAfterDeathTime, 0));
    }

    /// <summary>
    /// Clears the pre-match flag, then zeroes every car's respawn countdown so cars waiting out
    /// preparation finish their reset on the next frame.
    /// </summary>
    public static void OnMatchStarted()
    {
        IsBeforeMatch = false;

        foreach (CarScript car in PlayersList)
        {
            car.ResetTimer();
        }
    }

    /// <summary>
    /// Points the camera back at this car in follow mode and turns speed effects back on. The
    /// health group is shown only if there is no game mode picker or the mode allows movement.
    /// </summary>
    public void ResetCameraAndHud()
    {
        CameraController.enabled = true;
        CameraController.target = transform;
        CameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;

        CarSmoke.gameObject.SetActive(true);

        CameraController.ResetCamera();
        
        var cameraSpeedEffects = CameraController.GetComponentInChildren<CameraSpeedEffects>(true);
        cameraSpeedEffects.enabled = true;

        _hud.Respawning = false;
        EnableHealthbarGroup(!GameModePicker.instance || GameModePicker.instance.GameModeObject.IsMovingAllowed());
    }

    /// <summary>
    /// Enabling also calls SetupAbilities, which restarts the skill coroutine of an owned car;
    /// disabling hides the movement buttons, the status progress and the health group.
    /// </summary>
    public void EnableHealthbarGroup(bool enable)
    {
        if (!enable)
        {
            _hud._movementButtons.SetActive(false);
            _hud.HideCarStatusProgress(false);
            _hud._healthBarGroup.SetActive(false);
        }
        else
        {
            _hud._movementButtons.SetActive(true);
            _hud.ShowCarStatusProgress();
            _hud._healthBarGroup.SetActive(true);
            SetupAbilities();
        }
    }

    /// <summary>
    /// Last step of a respawn: restore damageable, fade the body in, raise CarReset, then restore
    /// the camera and HUD for the main player or re-show the healthbar for any other car.
    /// </summary>
    void OnResetFinished()
    {
        damageable.ResetAfterDeath();
        _bodyChanger.FadeIn();

        if (CarReset != null)
        {
            CarReset(this);
        }

        if (IsMainPlayer)
        {
            ResetCameraAndHud();
        }
        else
        {
            _healthbar.ContentCanvasGroup.alpha = 1;
            if (_offscreenIndicator != null)
            {
                _offscreenIndicator.gameObject.SetActive(true);
            }
        }
    }


    /// <summary>
    /// During a match the new car is applied hidden, and becomes visible only when a reset
    /// finishes. Before the match it is shown immediately.
    /// </summary>
    public void OnNewStateSelected(string carId)
    {
     
        if (!_carStates.ContainsKey(carId))
        {
            Debug.LogError("No CarState with id " + carId);
            return;
        }

        ApplyStateView(carId, !IsBeforeMatch);
    }

    /// <summary>
    /// Unknown ids are ignored. With hide set, the flares are switched off and the body fades out
    /// instantly.
    /// </summary>
    void ApplyStateView(string carId, bool hide)
    {
        if (!_carStates.ContainsKey(carId))
        {
            return;
        }

        CarState carState = _carStates[carId]; 
        ApplyStateView(carState);
        _carFlares.gameObject.SetActive(!hide);

        if (hide)
        {
            _bodyChanger.FadeOut(0);
        }
    }

    /// <summary>
    /// Team, spawn index and bot flag are stored before ApplyStateView, because ApplyCarState reads
    /// Team and _isBot for damage scaling.
    /// </summary>
    public void SpawnCar(CarState carState, Team team, int spawnPointIndex,bool isBot)
    {
        _spawnPointIndex = spawnPointIndex;
        Team = team;
        _isBot = isBot;

        if (_isBot)
        {
            name = "BOT_" + photonView.viewID;
        }

        ApplyStateView(carState);
        SetupSpawn();
    }

    /// <summary>
    /// The body is applied before the car state so that LocateMaterialsToFade in ApplyCarState sees
    /// the new body. The weapon pool is then grown for the weapon type.
    /// </summary>
    void ApplyStateView(CarState carState)
    {
        _bodyChanger.ApplyCarState(carState);
        ApplyCarState(carState);

        WeaponController.IncrementPooledObjects(WeaponController.WeaponDef.WeaponType);
    }

    /// <summary>
    /// Puts the car at its team spawn point: velocities cleared, transform and rigidbody pose both
    /// set, the network view told about the jump, inputs zeroed, team collisions ignored, flight
    /// statistics reset. Remote cars also run this when their damageable raises OnDestroyObject.
    /// </summary>
    private void SetupSpawn()
    {
        Transform spawnPt = _spawnPoints.GetSpawnPoint(Team, _spawnPointIndex);

        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;

        transform.position = spawnPt.position;
        transform.rotation = spawnPt.rotation;
        _rigidbody.position = spawnPt.position;
        _rigidbody.rotation = spawnPt.rotation;

        _rigidbodyView.Teleport();

        _vehicleController.throttleInput = 0;
        _vehicleController.brakeInput = 0;
        _vehicleController.steerInput = 0;

        _spawnPoints.SetupIgnoreCollision(gameObject, Team);

        ResetFlightDamage();
    }

    /// <summary>
    /// The reader must take values in the writer's order: fire flag, heal flag, target view id (-1
    /// for none), car type byte. A received car id that differs from the current one switches the
    /// view and completes a reset on this client.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isReading)
        {
            isOnFire = (bool)stream.ReceiveNext();
            isHealed = (bool)stream.ReceiveNext();
            int targetId = (int)stream.ReceiveNext();
            byte carId = (byte)stream.ReceiveNext();
            // The byte is mapped back to a CarType name; a null or empty result leaves the current
            // car in place.
            string car = EnumStringByte<CarType>.ToString(carId);
            if (!string.IsNullOrEmpty(car) && car != _currentCarId)
            {
                _currentCarId = car;
                ApplyStateView(_currentCarId,false);
                OnResetFinished();
            }
            WeaponController.targetCar = targetId != -1 ? GetByViewId(targetId) : null;
        }
        else
        {
            stream.SendNext(isOnFire);
            stream.SendNext(isHealed);
            stream.SendNext(WeaponController.targetCar != null ? WeaponController.targetCar.photonView.viewID : -1);
            stream.SendNext(EnumStringByte<CarType>.ToByte(_currentCarId));
        }
    }

    public CarType CarType
    {
        get { return _carType; }
    }

    public SkillType CarSkillType { get; private set; }

    /// <summary>
    /// Pulls the weapon, weapon upgrade, car upgrade and car definitions for the state and pushes
    /// them into the weapon controller, damageable and vehicle controller. It then records the car
    /// type and restarts abilities. Definitions are resolved from the container again here rather
    /// than read from injected fields.
    /// </summary>
    public void ApplyCarState(CarState carState)
    {
        _definitions = ContainerHolder.Container.Resolve<Definitions>();
        _weaponsModule = ContainerHolder.Container.Resolve<WeaponsModule>();
        _carsModule = ContainerHolder.Container.Resolve<CarsModule>();
        WeaponDef weaponModel = _definitions.WeaponDefDict[carState.MainWeaponId];

        WeaponController.WeaponDef = weaponModel;
        WeaponController.OwnerCar = this;

        // Without an explicit upgrade id, the weapon's first upgrade is used. A mismatch with the
        // weapon is only logged, and the upgrade is still applied.
        var weaponUpgradeModel = !string.IsNullOrEmpty(carState.MainWeaponUpgradeId) ? _definitions.WeaponUpgradeDefDict[carState.MainWeaponUpgradeId] : _weaponsModule.GetFirstUpgrade(carState.MainWeaponId);

        if (weaponUpgradeModel.ItemId != weaponModel.Id)
        {
            Debug.LogError("WeaponUpgradeDef and WeaponDef arent't compatible! " + weaponUpgradeModel.ItemId + " " + weaponModel.Id);
        }

        WeaponController.WeaponUpgradeDef = weaponUpgradeModel;
        WeaponController.TurretController.weapon = weaponUpgradeModel;
        
        if (!_definitions.CarUpgradeDefDict.ContainsKey(carState.UpgradeId))
        {
            Debug.LogError(name + " upgrade def not found " + carState.UpgradeId);
        }

        _upgradeDef = _definitions.CarUpgradeDefDict[carState.UpgradeId];

        CarDef carModel = _definitions.CarDefDict[carState.CarId];

        WeaponController.DamageKoeff = _upgradeDef.DamageKoeff;

        // Noob bots on the player's team get a 1.5× damage factor; those on the other team get it
        // divided by 1.5. A factor of 1.2 becomes 1.8 or 0.8.
        if (_isBot && _experienceModule.IsNoob)
        {
            if (Team == PlayerTeam)
            {
                WeaponController.DamageKoeff *= 1.5f;
            }
            else
            {
                WeaponController.DamageKoeff /= 1.5f;
            }
        }
        _baseDamageKoeff = WeaponController.DamageKoeff;

        damageable.ApplyUpgrade(_upgradeDef);
        _vehicleController.ApplyCarState(carModel,_upgradeDef);

        // The car type is parsed by name from CarId, so car ids must match CarType member names.
        _carType = (CarType)Enum.Parse(CarType.GetType(), carState.CarId);

        // Only the main player outside debug and tutorial modes sets the camera's top speed and
        // tells shared logic which car is active. Every other car turns off wheel hit correction.
        if (IsMainPlayer && GameModePicker.GameMode != GameMode.DebugScene && GameModePicker.GameMode != GameMode.TutorialMission)
        {
            CameraSpeedEffects.maxSpeedForward = _upgradeDef.MaxSpeedForward;
            SharedLogicCommand.CarsModule.SetActiveCar(carState.CarId);
        }
        else
        {
            _vehicleController.disableWheelHitCorrection = true;
        }

        // The aura is looked up again because the body may have changed, and it starts switched
        // off.
        aura = GetComponentInChildren<AuraEffect>();
        if (aura != null)
        {
            aura.SetAuraEnabled(false);
        }

        SetupAbilities();
        _bodyChanger.LocateMaterialsToFade(WeaponController._view.CurrentWeaponInstance);
    }

    /// <summary>
    /// On the owning client, resets the damage factor and restarts the charging coroutine that
    /// matches the car's skill. On other clients, only a Plague car gets a PlasmaBolts component,
    /// observed by the photon view so bolts can be synced.
    /// </summary>
    void SetupAbilities()
    {
        if (PhotonView.isMine)
        {
            // The owner starts from the base factor set in ApplyCarState (the upgrade's and the
            // bot's).
            WeaponController.DamageKoeff = _baseDamageKoeff;

            if (_carAbilityCoroutine != null)
            {
                StopCoroutine(_carAbilityCoroutine);
            }

            SkillDef skillDef = _definitions.SkillDefDict[_upgradeDef.SkillId];
            CarSkillType = skillDef.SkillType;

            switch (CarSkillType)
            {
                case SkillType.Overload:
                    _carAbilityCoroutine = StartCoroutine(ChargeForDamageBoost());
                    break;
                case SkillType.Dub:
                    _carAbilityCoroutine = StartCoroutine(ChargeForRamBoost());
                    break;
                case SkillType.Barrier:
                    // Barrier resets the barrier points, creates the shield effect object without
                    // adding it, and starts CenturionAddBarrierPoints through ResetBarrierBoost.
                    damageable.barierPoints = 0;
                    AddBarrierPointsEffect = AddEffect(EffectType.Shield, true);
                    ResetBarrierBoost();
                    break;
                case SkillType.Plague:
                    _carAbilityCoroutine = StartCoroutine(ChargePlasmaBolts());
                    break;
            }

            _isAbilityInitialized = true;
        }
        else
        {
            SkillDef skillDef = _definitions.SkillDefDict[_upgradeDef.SkillId];
            CarSkillType = skillDef.SkillType;

            switch (CarSkillType)
            {
                case SkillType.Plague:
                    PlasmaBolts pb = GetComponent<PlasmaBolts>();
                    if (pb == null)
                    {                        
                        pb = gameObject.AddComponent<PlasmaBolts>();
                        pb.skillDef = skillDef;
                        photonView.ObservedComponents.Add(pb);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the first active effect of the given type, or null if there is none.
    /// </summary>
    public Effect GetEffect(EffectType effectType)
    {
        for (int i = 0; i < currentEffects.Count; i++)
        {
            if (currentEffects[i].type == effectType)
            {
                return currentEffects[i];
            }
        }
        return null;
    }

    public Effect AddEffect(EffectType effectType, bool isMainEffect = false)
    {
        Effect effect = new Effect(effectType);
        effect.isMain = isMainEffect;           
        
        return AddEffect(effect);
    }

    /// <summary>
    /// Does not check for duplicates; callers test currentEffects first where one copy matters.
    /// Fire plays a sound and sets isOnFire, and Repair sets isHealed; both flags are sent in
    /// OnPhotonSerializeView.
    /// </summary>
    public Effect AddEffect(Effect effect)
    {
        currentEffects.Add(effect);

        switch (effect.type)
        {
            case EffectType.Fire:
                MasterAudio.PlaySound3DAtVector3("Fire", transform.position);
                isOnFire = true;
                break;
            case EffectType.Repair:
                isHealed = true;
                break;
        }

        if (IsMainPlayer)
        {
            _hud.AddEffect(effect);
        }

        return effect;
    }

    /// <summary>
    /// The flags are cleared only when no other effect of the same type remains. With two Fire
    /// effects, removing one keeps isOnFire true. Removing PlasmaBolts drops every bolt.
    /// </summary>
    public void RemoveEffect(Effect effect)
    {
        currentEffects.Remove(effect);

        switch (effect.type)
        {
            case EffectType.Repair:
                if (currentEffects.All(e => e.type != effect.type))
                {
                    isHealed = false;
                }

                break;
            case EffectType.Shield:
                if (currentEffects.All(e => e.type != effect.type))
                {
                    StopCoroutine(CenturionAddBarrierPoints());
                }
                break;
            case EffectType.PlasmaBolts:
                PlasmaBolts pb = GetComponent<PlasmaBolts>();
                if (pb != null)
                {
                    pb.RemoveAllBolts();
                }
                break;
            case EffectType.Invincibility:
                break;
            case EffectType.Fire:
                if (currentEffects.All(e => e.type != effect.type))
                {
                    isOnFire = false;
                }
                break;

        }

        if (IsMainPlayer)
        {
            _hud.RemoveEffect(effect);
        }
    }

    /// <summary>
    /// Called on the main player by the victim's OnDamage. Charge is added only while the boost is
    /// not active. With 300 damage to a 1000 hp car and a target of 1.5, each hit adds 0.2, so five
    /// hits fill it.
    /// </summary>
    public void OnDamageDealt(float damageAmount, float maxHealth)
    {
        if (chargedExtraDmgEffect != null && !chargedExtraDmgEffect.isUsed)
        {
            float progress = Mathf.Clamp01(damageAmount / maxHealth) / damageBoostChargeTarget;
            damageBoostCharge += progress;            
            chargedExtraDmgEffect.progress = damageBoostCharge;            
        }
    }

    /// <summary>
    /// Runs for the life of the Overload skill. Once the charge reaches 1, it adds the skill's
    /// Boost to the damage factor for the skill's Time seconds. It then subtracts the boost and
    /// resets the charge. The main player's target frame is tinted red while the boost is active.
    /// </summary>
    IEnumerator ChargeForDamageBoost()
    {
        float time = 0;

        SkillDef skillDef = _definitions.SkillDefDict[_upgradeDef.SkillId]; 
        damageBoostChargeTarget = skillDef.ChargeTarget;

        damageBoostCharge = 0;        

        if (chargedExtraDmgEffect != null)
        {
            RemoveEffect(chargedExtraDmgEffect);
        }

        chargedExtraDmgEffect = AddEffect(EffectType.ExtraDamage, true);
        chargedExtraDmgEffect.progress = damageBoostCharge;

        WeaponController.DamageKoeff = _baseDamageKoeff;

        while (true)
        {
            if (damageBoostCharge >= 1 && !chargedExtraDmgEffect.isUsed)
            {
                chargedExtraDmgEffect.isUsed = true;
                WeaponController.DamageKoeff += skillDef.Boost;
                time = skillDef.Time;
            }

            if (chargedExtraDmgEffect.isUsed)
            {
                if (time <= 0)
                {
                    chargedExtraDmgEffect.isUsed = false;
                    chargedExtraDmgEffect.progress = 0;
                    WeaponController.DamageKoeff -= skillDef.Boost;
                    damageBoostCharge = 0;

                    if (IsMainPlayer)
                    {
                        _hud.targetArea.ResetFrameColor();
                    }
                }
                else
                {
                    time -= Time.deltaTime;

                    if (IsMainPlayer)
                    {
                        Color targetAreaColor = Color.red;
                        targetAreaColor.a = 0.75f;
                        _hud.targetArea.SetFrameColor(targetAreaColor);
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Charge per unscaled second is clamp01(speed/max - 0.15) × throttle / ChargeTarget. At 65%
    /// speed, full throttle and a target of 2, that is 0.5 × 1 / 2 = 0.25 per second, so about four
    /// seconds to full. Reverse throttle makes the factor negative and drains the charge.
    /// </summary>
    IEnumerator ChargeForRamBoost()
    {
        if (chargedExtraRamDmgEffect != null)
        {
            RemoveEffect(chargedExtraRamDmgEffect);
        }

        chargedExtraRamDmgEffect = AddEffect(EffectType.ExtraRamDamage, true);

        SkillDef skillDef = _definitions.SkillDefDict[_upgradeDef.SkillId];

        while (true)
        {
            float factor = (Mathf.Clamp01(_vehicleController.speed / _vehicleController.MaxSpeedForward - 0.15f) * _vehicleController.throttleInput / skillDef.ChargeTarget) * Time.unscaledDeltaTime;
            
            if (chargedExtraRamDmgEffect.progress < 1)
            {
                chargedExtraRamDmgEffect.progress += factor;
            }

            if (chargedExtraRamDmgEffect.progress >= 1 && !chargedExtraRamDmgEffect.isUsed)
            {
                RamDamageBoost = skillDef.Boost;
                chargedExtraRamDmgEffect.isUsed = true;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Fills like the ram charge and adds a bolt whenever progress crosses a multiple of 0.33, so a
    /// full charge yields bolts at 0.33, 0.66 and 0.99. The PlasmaBolts component is created on
    /// first use and added to the view's observed components.
    /// </summary>
    IEnumerator ChargePlasmaBolts()
    {
        SkillDef skillDef = _definitions.SkillDefDict[_upgradeDef.SkillId];

        if (chargePlasmaBoltsEffect != null)
        {
            RemoveEffect(chargePlasmaBoltsEffect);
        }

        chargePlasmaBoltsEffect = AddEffect(EffectType.PlasmaBolts, true);

        PlasmaBolts pb = GetComponent<PlasmaBolts>();
        if (pb == null)
        {
            pb = gameObject.AddComponent<PlasmaBolts>();
            pb.skillDef = skillDef;
            photonView.ObservedComponents.Add(pb);
        }
        pb.chargeEffect = chargePlasmaBoltsEffect;

        while (true)
        {
            float factor = (Mathf.Clamp01(_vehicleController.speed / _vehicleController.MaxSpeedForward - 0.15f) * _vehicleController.throttleInput / skillDef.ChargeTarget) * Time.unscaledDeltaTime;
            if (chargePlasmaBoltsEffect.progress < 1)
            {
                // Bolt counts are compared before and after the increment, so a single frame that
                // crosses a threshold adds exactly one bolt.
                int bolt = (int) ((chargePlasmaBoltsEffect.progress)/0.33f);
                chargePlasmaBoltsEffect.progress += factor;
                
                int bolt2 = (int)((chargePlasmaBoltsEffect.progress) / 0.33f);
                if (bolt2 > bolt)
                {
                    GetComponent<PlasmaBolts>().AddBolt();                    
                }
            }

            yield return null;
        }

    }

    /// <summary>
    /// Spends the ram boost only when the charge is full; ChargeForRamBoost then starts filling
    /// again from zero.
    /// </summary>
    public void OnRam()
    {
        if (chargedExtraRamDmgEffect != null && chargedExtraRamDmgEffect.progress >= 1)
        {
            chargedExtraRamDmgEffect.isUsed = false;
            chargedExtraRamDmgEffect.progress = 0;
            RamDamageBoost = 0;
        }
    }

    /// <summary>
    /// Stops whatever ability coroutine is running and restarts the barrier cycle from zero.
    /// OnDamage calls this for the main player, so taking damage restarts the barrier charge.
    /// </summary>
    void ResetBarrierBoost()
    {
        if (_carAbilityCoroutine != null)
        {
            StopCoroutine(_carAbilityCoroutine);
        }

        _carAbilityCoroutine = StartCoroutine(CenturionAddBarrierPoints());       
    }
    
    /// <summary>
    /// The timer advances only while the car is alive. The effect is hidden for the first half and
    /// shown in the second, with progress remapped so that 0.75 real progress reads 0.5. At the
    /// end, barrier points are raised to maxHitpoints × Boost, for example 200 for 1000 hp and a
    /// Boost of 0.2.
    /// </summary>
    IEnumerator CenturionAddBarrierPoints()
    {
        AddBarrierPointsEffect.isCooldown = true;
        AddBarrierPointsEffect.isUsed = false;
        AddBarrierPointsEffect.isDone = false;
        AddBarrierPointsEffect.progress = 0;

        SkillDef skillDef = _definitions.SkillDefDict[_upgradeDef.SkillId];
        float maxBarrierBoost = damageable.maxHitpoints * skillDef.Boost;

        float time = 0;
        // The effect comes off the HUD while the first half of the timer runs.
        if (currentEffects.Contains(AddBarrierPointsEffect))
        {
            RemoveEffect(AddBarrierPointsEffect);
        }

        while (time < skillDef.Time)
        {
            if (damageable.isAlive)
            {
                time += Time.deltaTime;
            }                

            float realProgress = Mathf.Clamp01(time / skillDef.Time);

            if (realProgress > 0.5f)
            {
                // The effect is added back only if the barrier is not already at its cap.
                if (!currentEffects.Contains(AddBarrierPointsEffect) && damageable.barierPoints < maxBarrierBoost)
                {
                    AddEffect(AddBarrierPointsEffect);
                }
                AddBarrierPointsEffect.progress = realProgress * 2 - 1;
            }

            yield return null;
        }

        if (damageable.barierPoints < maxBarrierBoost)
        {
            damageable.RemoteAddBarrier(photonView.viewID, maxBarrierBoost - damageable.barierPoints);
        }

        AddBarrierPointsEffect.isUsed = true;
        AddBarrierPointsEffect.isDone = true;

        // The finished effect stays visible for half a second before removal.
        yield return new WaitForSeconds(0.5f);

        RemoveEffect(AddBarrierPointsEffect);
    }

    /// <summary>
    /// Lowers the shader scroll value from 1 by 2 per unscaled second for one second, ending near
    /// -1, then hides the shield renderer.
    /// </summary>
    IEnumerator AnimateShield()
    {
        float  animation  = 0;

        shieldEffect.enabled = true;
        Vector4 v = shieldEffect.material.GetVector("_ScrollParams");
        v.z = 1;
        while (animation < 1)
        {
            v.z -= 2f * Time.unscaledDeltaTime;

            shieldEffect.material.SetVector("_ScrollParams", v);

            animation += Time.unscaledDeltaTime;
            yield return null;
        }

        shieldEffect.enabled = false;
        shieldAnimation = null;
    }

    /// <summary>
    /// Moves pickups within MagnetRadius, and less than 4 units apart in height, toward the car at
    /// MagnetMoveSpeed. It tells the aura, cast to MagnetAuraEffect, whether any pickup is being
    /// pulled.
    /// </summary>
    IEnumerator GrabBarrelFromDistance()
    {
        while (true)
        {
            if (!damageable.isAlive)
            {
                yield return null;
            }
            bool anyClosePickables = false;
            foreach (PickupItem pickup in PickupItem.AllPickupItems)
            {
                if (Vector3.Distance(transform.position, pickup.transform.position) < _abilitiesSettings.MagnetRadius)
                {
                    Vector3 playerPos = transform.position;
                    if (Mathf.Abs(playerPos.y - pickup.transform.position.y) < 4f)
                    {
                        pickup.transform.position = Vector3.MoveTowards(pickup.transform.position, transform.position,
                            _abilitiesSettings.MagnetMoveSpeed * Time.deltaTime);
                        anyClosePickables = true;
                    }
                }
            }

            (aura as MagnetAuraEffect).SetPickableIsNear(anyClosePickables);
            yield return null;
        }
    }

    /// <summary>
    /// In GrabPoints a pickup only adds to the score. In TeamDeathmatch and Survival it applies
    /// damage, barrier or heal. In any other mode it only plays the sound.
    /// </summary>
    public void OnPickUp(PickableType type)
    {
        MasterAudio.PlaySound3DAtVector3("PickUp", transform.position);

        if (GameModePicker.GameMode == GameMode.GrabPoints)
        {
            CurrScore++;
            return;
        }
        
        if (GameModePicker.GameMode == GameMode.TeamDeathmatch || GameModePicker.GameMode == GameMode.Survival)
        {
            if (IsMainPlayer)
            {
                _battleResultsCollector.OnPickUp(type);
            }

            switch (type)
            {
                case PickableType.DamageIncreace:
                    // A second damage pickup while one is active resets the remaining time instead
                    // of stacking another factor.
                    if (extraDmgEffect == null)
                    {
                        StartCoroutine(PickUpExtraDamage());
                    }
                    else
                    {
                        extraDamageTime = _abilitiesSettings.ExtraDamageTime;
                    }
                    break;
                case PickableType.Barrier:
					damageable.RemoteAddBarrier(ViewId, Mathf.RoundToInt(damageable.maxHitpoints * TeamDeathmatchGameMode.PickableBarrier));
                    break;
                case PickableType.HealHalf:
                    damageable.RemoteHeal(this.ViewId, ViewId, Mathf.RoundToInt(damageable.maxHitpoints * TeamDeathmatchGameMode.PickableHeal));
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the pickup damage factor for ExtraDamageTime seconds; OnPickUp may reset the remaining
    /// time to extend it. Progress is 1 - remaining/total, so 4 s left of 10 reads 0.6.
    /// </summary>
    IEnumerator PickUpExtraDamage()
    {
        extraDmgEffect = new Effect(EffectType.PickUpExtraDamage);
        WeaponController.DamageKoeff += _abilitiesSettings.ExtraDamageFactor;
        AddEffect(extraDmgEffect);

        float  totalTime = _abilitiesSettings.ExtraDamageTime;
        extraDamageTime = totalTime;

        while (extraDamageTime > 0)
        {
            extraDamageTime -= Time.deltaTime;
            extraDmgEffect.progress = 1 - extraDamageTime / totalTime;

            yield return null;
        }           
        
        RemoveEffect(extraDmgEffect);

        WeaponController.DamageKoeff -= _abilitiesSettings.ExtraDamageFactor;
        extraDmgEffect = null;
    }

    /// <summary>
    /// Only one slowdown runs at a time; a new hit restarts it with the new strength.
    /// </summary>
    public void ApplyPoliceSlowdown(float damageNormalized)
    {
        if (_slowdownCoroutine != null)
        {
            StopCoroutine(_slowdownCoroutine);
        }

        _slowdownCoroutine = StartCoroutine(SlowDown(damageNormalized));
    }

    IEnumerator SlowDown(float damageNormalized)
    {
        // A slowdown that replaces a running one keeps its debuff effect.
        Effect effect = GetEffect(EffectType.DeBuff) ?? AddEffect(EffectType.DeBuff);
        // The slowdown factor stays in place for PoliceSlowdownTime seconds and is set back to 0
        // before the effect is removed.
        _vehicleController.VehicleSpeed.PoliceSlowdownKoeff = damageNormalized;

        float time = _abilitiesSettings.PoliceSlowdownTime;
        while (time > 0)
        {
            time -= Time.deltaTime;
            effect.progress = 1 - time / _abilitiesSettings.PoliceSlowdownTime;
            yield return null;
        }
        _vehicleController.VehicleSpeed.PoliceSlowdownKoeff = 0;

        RemoveEffect(effect);
    }

    /// <summary>
    /// Does nothing until the tutorial mission is finished. Otherwise it cancels a running
    /// invincibility, clearing its flag and effect, and starts a fresh one.
    /// </summary>
    public void TryApplyInvinsibility()
    {
        if (!_tutorialModule.TutorialMissionFinished)
        {
            return;
        }
        if (_invincibleEffectCoroutine != null)
        {
            StopCoroutine(_invincibleEffectCoroutine);
            if (_invincibibleEffect != null)
            {
                IsInvincible = false;
                RemoveEffect(_invincibibleEffect);
            }
        }
        _invincibleEffectCoroutine = StartCoroutine(Invincibility());
    }
    
    public bool IsInvincible { get; private set; }

    /// <summary>
    /// Duration comes from the InvincibilityTime setting. The car stays invincible through the out
    /// animation and loses the flag only after that clip's length has elapsed.
    /// </summary>
    IEnumerator Invincibility()
    {
        _invincibibleEffect = AddEffect(EffectType.Invincibility);
        IsInvincible = true;

        _invAnim.gameObject.SetActive(true);
        _invAnim.Play("animation_hexagon_in"); 

        float invincibilityTime = _definitions.SettingsDefDict["InvincibilityTime"].Value;
        while (invincibilityTime > 0)
        {
            invincibilityTime -= Time.deltaTime;
            _invincibibleEffect.progress = 1 - invincibilityTime / _definitions.SettingsDefDict["InvincibilityTime"].Value;
            yield return null;
        }

        _invAnim.Play("animation_hexagon_out");
        yield return new WaitForSeconds(_invAnim.GetClip("animation_hexagon_out").length);

        IsInvincible = false;
        RemoveEffect(_invincibibleEffect);
        _invulReady = true;

        _invAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses unscaled time: about 3 s shrinking the size by 2 per second (floored at 0.2) while
    /// capping the scale at 1, then a 5 s pause, then about 3 s growing the size back while
    /// lowering the scale toward 0.
    /// </summary>
    IEnumerator InvincibilityAnimation()
    {
        float time = 3.0f;
        float _animation_scale = 1.0f;
        float _size_float = 3.97f;

        float pause = 0f;

        invincibleEffect.enabled = true;             

        invincibleEffect.material.SetFloat("_animation_scale", _animation_scale);
        invincibleEffect.material.SetFloat("_size_float", _size_float);
                
        while (time > 0)
        {
            _size_float -= 2f * Time.unscaledDeltaTime;
            _animation_scale += 0.5f * Time.unscaledDeltaTime;

            if (_size_float < 0.2f)
            {
                _size_float = 0.2f;
            }

            if (_animation_scale > 1)
            {
                _animation_scale = 1f;
            }

            invincibleEffect.material.SetFloat("_animation_scale", _animation_scale);
            invincibleEffect.material.SetFloat("_size_float", _size_float);
            
            time -= Time.unscaledDeltaTime;
            yield return null;
        }
        
        while (pause < 5)
        {
            pause += Time.unscaledDeltaTime;
            yield return null;
        }
        
        while (time < 3f)
        {
            _size_float += 2 * Time.unscaledDeltaTime;
            _animation_scale -= 0.5f * Time.unscaledDeltaTime;

            if (_animation_scale < 0)
            {
                _animation_scale = 0;
            }

            invincibleEffect.material.SetFloat("_animation_scale", _animation_scale);
            invincibleEffect.material.SetFloat("_size_float", _size_float);

            time += Time.unscaledDeltaTime;
            yield return null;
        }

        invincibleEffect.enabled = false;
    }

    public bool IsInvisible { get { return _isInvisible; } }

    /// <summary>
    /// After a 1.5 s delay, a timer grows while the car is not shooting, has a zero score and is
    /// alive. Any frame that breaks these conditions drops the timer to zero. The car turns
    /// invisible when the timer reaches the cooldown, and visible again as soon as the conditions
    /// fail.
    /// </summary>
    IEnumerator CheckForVisibility()
    {
        _isInvisible = false;
        Effect invisibleEffect = new Effect(EffectType.Invisible);
        invisibleEffect.isCooldown = true;

        yield return new WaitForSeconds(1.5f);
        CarInvisibilityEffect carInvisibilityEffect = GetComponentInChildren<CarInvisibilityEffect>();
        float time = 0;
        
        while (true)
        {
            bool setInvisible = !WeaponController.IsShooting && _scoreboardStateHolder.GetScore(UnitId) == 0 && damageable.isAlive;
            
            // Adding -time sets the timer to zero rather than counting it down.
            time += setInvisible ? Time.deltaTime : -time;
            if (time > _abilitiesSettings.InvisibilityCooldown)
            {
                // Clamping to the exact cooldown value is what makes the equality test below
                // succeed.
                time = _abilitiesSettings.InvisibilityCooldown;                
            }

            if (photonView.isMine)
            {
                if (setInvisible && !currentEffects.Contains(invisibleEffect) && time > _abilitiesSettings.InvisibilityCooldown / 2)
                {
                    AddEffect(invisibleEffect);
                }                
            }

            // Progress stays at 0 for the first half of the cooldown and rises to 1 over the
            // second half; at 75% of the cooldown it reads 0.5.
            invisibleEffect.progress = Mathf.Clamp01(2 * (time / _abilitiesSettings.InvisibilityCooldown - 0.5f));

            if (setInvisible && !IsInvisible && time == _abilitiesSettings.InvisibilityCooldown)
            {
                MasterAudio.PlaySound3DAtVector3("Invisible", transform.position);
                // Allies see a visual invisibility effect. For enemies, every enabled renderer is
                // switched off and remembered, along with the flares, healthbar, offscreen
                // indicator and shadow caster.
                if (Team == PlayerTeam)
                {
                    if (!carInvisibilityEffect)
                        yield break;
                    carInvisibilityEffect.SetActive(true);
                }
                else
                {
                    var renderers = GetComponentsInChildren<Renderer>();
                    foreach (var r in renderers)
                    {
                        if (!r.enabled)
                        {
                            continue;
                        }

                        _disabledRenderers.Add(r);
                        r.enabled = false;
                    }

                    _carFlares.gameObject.SetActive(false);
                    _healthbar.ContentCanvasGroup.alpha = 0;
                    _offscreenIndicator.gameObject.SetActive(false);
                    var shadowCaster = GetComponentInChildren<PlanarShadowCaster>(true);
                    wasShadowCasterEnabled = shadowCaster.enabled;
                    shadowCaster.enabled = false;
                }

                _isInvisible = true;
            }
            else if (!setInvisible && IsInvisible)
            {
                if (Team == PlayerTeam)
                {
                    if (photonView.isMine)
                    {
                        RemoveEffect(invisibleEffect);
                    }
                    carInvisibilityEffect.SetActive(false);
                }
                else
                {
                    // Only renderers that this coroutine disabled are re-enabled, and the shadow
                    // caster returns to its previous state.
                    foreach (var r in _disabledRenderers)
                    {
                        r.enabled = true;
                    }

                    _disabledRenderers.Clear();
                    _carFlares.gameObject.SetActive(true);
                    _healthbar.ContentCanvasGroup.alpha = 1;
                    _offscreenIndicator.gameObject.SetActive(true);
                    var shadowCaster = GetComponentInChildren<PlanarShadowCaster>(true);
                    shadowCaster.enabled = wasShadowCasterEnabled;
                }

                _isInvisible = false;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Each frame, looks for a living enemy Golf car within BoomBoxRadius. While one is near, the
    /// slow effect and speed flag are on, and the car brakes whenever it exceeds its forward top
    /// speed.
    /// </summary>
    IEnumerator CheckForBoomboxNear()
    {
        Effect slowEffect = new Effect(EffectType.Slow);

        while (true)
        {
            bool isBoomobxClose = false;

            for (int i = 0; i < PlayersList.Count; i++)
            {
                CarScript car = PlayersList[i];
                if (car != null && car.Team != Team && car.CarType == CarType.Golf && car.damageable.isAlive &&
                    Vector3.Distance(transform.position, car.transform.position) < _abilitiesSettings.BoomBoxRadius)
                {
                    isBoomobxClose = true;

                    if (_vehicleController.speed > _vehicleController.MaxSpeedForward)
                    {
                        _vehicleController.brakeInput = 1;
                    }

                    break;
                }
            }

            if (isBoomobxClose && !currentEffects.Contains(slowEffect))
            {
                _vehicleController.VehicleSpeed.BommBoxApplied = true;
                AddEffect(slowEffect);
            }
            else if (!isBoomobxClose && currentEffects.Contains(slowEffect))
            {
                _vehicleController.VehicleSpeed.BommBoxApplied = false;
                RemoveEffect(slowEffect);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Fractions in 0..1 shown by the healthbar, computed in UpdateHealthBar.
    /// </summary>
    public float Health { get; private set; }
    public float Barrier { get; private set; }
    /// <summary>
    /// Barrier and maximum hit points, truncated to an int.
    /// </summary>
    public int MaxHealth => (int) (damageable.barierPoints + damageable.maxHitpoints);

    /// <summary>
    /// When hit points plus barrier exceed the maximum, the barrier bar is full and health is shown
    /// as a share of the total. At max 1000, hp 800 and barrier 400, that gives Barrier 1 and
    /// Health 0.667. Otherwise hp 600 and barrier 200 give Barrier 0.8. Remote widgets are updated
    /// only when a value changes.
    /// </summary>
    private void UpdateHealthBar()
    {
        float hp = damageable.hitpoints + damageable.barierPoints;
        if (hp > damageable.maxHitpoints)
        {
            Barrier = 1;
            Health = damageable.hitpoints / hp;
        }
        else
        {
            Barrier = hp / damageable.maxHitpoints;
            Health = damageable.Health;
        }

        if (Mathf.Approximately(damageable.barierPoints, 0))
        {
            Barrier = 0;
        }

        if (!IsMainPlayer)
        {
            if (!Mathf.Approximately(_lastRelativeHealthValue, Health))
            {
                _healthbar.Health = Health;
                _lastRelativeHealthValue = Health;
            }

            if (!Mathf.Approximately(_lastBarrierValue, Barrier))
            {
                _healthbar.Barrier = Barrier;
                _lastBarrierValue = Barrier;
            }

            if (_lastMaxHealth != MaxHealth)
            {
                _lastMaxHealth = MaxHealth;
                _healthbar.SetMaxHealth(_lastMaxHealth);
            }
        }
    }

    /// <summary>
    /// For the main player, records the damage taken and restarts a Barrier car's charge. For a car
    /// hit by the main player, shows the hit number while the healthbar is visible and feeds the
    /// attacker's Overload charge.
    /// </summary>
    private void OnDamage(int damagerViewId, float damageAmount, bool isRam)
    {
        if (IsMainPlayer)
        {
            _battleResultsCollector.OnDamageReceived(damageAmount);

            if (CarSkillType == SkillType.Barrier)
            {
                ResetBarrierBoost();
            }
        }
        else if (CarScript.Player != null && CarScript.Player.ViewId == damagerViewId)
        {
            if (_healthbar && _healthbar.ContentCanvasGroup.alpha > 0)
            {
                _healthbar.ShowHit(Mathf.RoundToInt(damageAmount));
            }
            
            CarScript.Player.OnDamageDealt(damageAmount, damageable.maxHitpoints); 
        }
        
    }


    /// <summary>
    /// Repeated heals from the same healer reuse one icon and only push its expiry back.
    /// </summary>
    private void OnHeal(int healerViewId, float healAmount)
    {
        if (!healEffects.ContainsKey(healerViewId))
        {
            healEffects[healerViewId] = AddEffect(EffectType.HealIcon);
            healEffects[healerViewId].progress = -1.5f;
        }
        else
        {
            healEffects[healerViewId].progress = -1.5f;
        }
    }

    /// <summary>
    /// Buffer for healer ids whose icons expired. Update removes them after the loop, because
    /// healEffects cannot be changed while it is being enumerated.
    /// </summary>
    List<int> toRemove = new List<int>();
    
    /// <summary>
    /// Restarts the shield flash on every shield gain.
    /// </summary>
    private void OnShield(float amount)
    {
        if (shieldAnimation != null)
        {
            StopCoroutine(shieldAnimation);
        }
        shieldAnimation = StartCoroutine(AnimateShield());
    }

    /// <summary>
    /// Registers this car and wires it up according to its role: the main player gets the camera,
    /// shake, input or bot and a target selector; other cars get bot or puppet mode, widgets and
    /// invincibility. A car created while the game mode is preparing starts its preparation reset
    /// immediately.
    /// </summary>
    void Start()
    {
        ContainerHolder.Container.BuildUp(this);

        // The scoreboard subscription happens before the "Main" scene return, so OnDestroy's
        // unsubscription applies in that scene too.
        _scoreboardStateHolder.OnUpdateState += ScoreboardStateHolderOnOnUpdateState;

        // In the "Main" scene the car only shows itself: this script and vehicle audio are
        // disabled and it never joins PlayersList.
        if (SceneManager.GetActiveScene().name == "Main")
        {
            this.enabled = false;
            _vehicleAudio.SetActive(false);
            _vehicleAudioScript.enabled = false;
            return;
        }
        
        PlayersList.Add(this);

        damageable.OnDamage += OnDamage;
        damageable.OnHeal += OnHeal;
        damageable.OnShield += OnShield;
        damageable.OnDeath += OnDeath;

        _carFlares = GetComponentInChildren<CarFlaresScript>();

        if (IsMainPlayer)
        {
            PlayerTeam = Team;
            if (PlayerCarLoaded != null)
            {
                PlayerCarLoaded();                
            }

            CameraController.target = transform;
            CameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;

			damageable.OnDamage += (int damagerViewId, float damageAmount, bool isRam) => 
			{
				// Shake strength is 25 × damage / max hp, clamped to 2..6 and truncated. 100 of
				// 1000 gives 2, and 200 gives 5.
				int value = (int)Mathf.Clamp (25 * damageAmount / damageable.maxHitpoints, 2, 6);
				CameraShakeRandom.instance.Shake(value);
			};

            if (!PlayerControlledByAI)
            {
                gameObject.AddComponent<EVP.VehicleStandardInput>();
            }
            else
            {
                SetBot(true);
            }
            

            
            TargetSelector targetSelector = WeaponController.TurretController.gameObject.AddComponent<TargetSelector>();            
            targetSelector.Owner = this;
            WeaponController.TurretController.TargetSelector = targetSelector;

            ResetBeforeMatch();
        }
        else
        {
            damageable.OnDestroyObject += SetupSpawn;

            if (IsBot)
            {
                SetBot(true);
                TargetSelector targetSelector = WeaponController.TurretController.gameObject.AddComponent<TargetSelector>();
                targetSelector.Owner = this;
                WeaponController.TurretController.TargetSelector = targetSelector;
            }
            else
            {
                SetPuppet(true);
            }

            _healthbarSpawner.ForceSpawn(_hud.healthbars);
            _healthbar = _healthbarSpawner.Widget.GetComponent<HealthBar>();
            _healthbar.owner = this;
            
            // Ally status is judged against the local client's Photon team, not against
            // PlayerTeam.
            if (Team == PhotonNetwork.player.GetTeam())
            {
                _healthbar.IsAlly = true;
            }
            else
            {
                _targetMarkerSpawner.ForceSpawn();
                _targetOffscreenIndicatorSpawner.ForceSpawn();
                _offscreenIndicator = _targetOffscreenIndicatorSpawner.Widget.GetComponent<OffscreenIndicator>();
                _healthbar.IsAlly = false;
            }

            TryApplyInvinsibility();
        }

        if (GameModePicker.instance  != null && GameModePicker.instance.GameModeObject != null
            && GameModePicker.instance.GameModeObject.PreparingToStart)
        {
            OnPrepareToStart();           
        }       
    }


    public bool IsPlayerBot { get; private set; }

    /// <summary>
    /// Run on the master client for an inactive player's car: takes ownership, switches from puppet
    /// to bot, and restarts the skill.
    /// </summary>
    void BecomeBot()
    {
        IsPlayerBot = true;
        photonView.TransferOwnership(PhotonNetwork.player.ID); 
        SetPuppet(false);
        SetBot(true);
        SetupAbilities();
    }

    /// <summary>
    /// Hands the car back to remote control on this client.
    /// </summary>
    void BecomePuppet()
    {
        IsPlayerBot = false;
        SetBot(false);
        SetPuppet(true);
    }

    [PunRPC]
    void SyncCar()
    {
        if (!IsMainPlayer)
        {
            if (IsPlayerBot)
            {
                BecomePuppet();
            }
        }

        if (!damageable.isAlive)
        {
            _bodyChanger.FadeOut(0);
            OnDeathReset(0);            
        }
    }

    public bool WaitingForReconnect { get; private set; }

    /// <summary>
    /// Teleport-syncs every car, hides the movement buttons and marks this client as waiting to
    /// reconnect.
    /// </summary>
    public void OnDisconnected()
    {
        foreach (CarScript car in PlayersList)
        {
            car._rigidbodyView.ForceTeleport();
        }

        _hud.SetupMovementButtons(false);

        WaitingForReconnect = true;
    }

    public void OnRejoin(bool regainControl = true)
    {
        WaitingForReconnect = false;
        
        if (!regainControl)
        {
            _hud.SetupMovementButtons(true);
            return;
        }

        foreach (CarScript car in PlayersList)
        {
            if (car.IsPlayerBot)
            {
                car.BecomePuppet();
            }
        }

        _hud.SetupMovementButtons(true);
        photonView.TransferOwnership(PhotonNetwork.player.ID);
        _carGravityController.UseGravity = true;
        photonView.RPC("SyncCar", PhotonTargets.All);

        PhotonNetwork.SendOutgoingCommands();
    }

    /// <summary>
    /// When the car stops being a puppet and has no selector, a TargetSelector is attached so it
    /// can aim.
    /// </summary>
    private void SetPuppet(bool isPuppet)
    {
        foreach (var obj in _disableOnPuppet)
        {
            obj.enabled = !isPuppet;
        }

        _carGravityController.UseGravity = !isPuppet;
        ShadowProjector.enabled = !isPuppet;
        _puppetWheels.Init(isPuppet);

        if (!isPuppet && TargetSelector == null)
        {
            TargetSelector = WeaponController.TurretController.gameObject.AddComponent<TargetSelector>();
            TargetSelector.Owner = this;
        }
    }

    /// <summary>
    /// The brain is created only when a bot is requested; later calls toggle the same component and
    /// the weapon's bot flag.
    /// </summary>
    private void SetBot(bool bot)
    {
        if (bot)
        {
            if (_botBrain == null)
            {
                _botBrain = gameObject.AddComponent<BotBrain>();
            }
        }

        _botBrain.enabled = bot;
        WeaponController.IsBot = bot;
        _isBot = bot;
    }

    public float TimeUntilRespawn => _timeUntilRespawn;

    /// <summary>
    /// Zeroes the respawn countdown of this car on every client.
    /// </summary>
    public void ResetRespawnTimer()
    {
        PhotonView.RPC("ResetTimer", PhotonTargets.All);
    }

    /// <summary>
    /// Ignored while the object is inactive. Otherwise zeroing the countdown ends the waiting loop
    /// in ResetAfterDeath on the next frame.
    /// </summary>
    [PunRPC]
    void ResetTimer()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        _timeUntilRespawn = 0;
    }

    /// <summary>
    /// The countdown is timer - effectTime. After a death with timer 2.4 and effect 2.4, it starts
    /// at 0: the car waits the 2.4 s death effect, moves to spawn, and finishes at once. With timer
    /// 10, 7.6 s remain after the effect. Nothing happens if the match is running and the mode
    /// disables resets.
    /// </summary>
    IEnumerator ResetAfterDeath(float timer, float effectTime = 2.4f)
    {
        if (GameModePicker.instance != null)
        {
            var gameMode = GameModePicker.instance.GameModeObject;
            if (!IsBeforeMatch && gameMode.IsResetDisabled)
            {
                yield break;
            }
        }

        if (IsMainPlayer)
        {
            _hud.Respawning = true;
        }
		_timeUntilRespawn = timer - effectTime;

        while (effectTime > 0 && _timeUntilRespawn >= 0)
        {
            effectTime -= Time.deltaTime;
            yield return null;
        }          

        isOnFire = false;
        isHealed = false;

		SetupSpawn();

		if (IsMainPlayer && !IsBeforeMatch)
		{
			_respawnScreen = _gui.Show<RespawnScreen>(GuiScreenType.Overlay, false);
			_respawnScreen.UpdateState(RespawnScreen.RespawnState.Respawning, _timeUntilRespawn, 0,	Lives);
		}

        // While the main player waits, the camera spectates. If its target is gone or dead, it
        // moves to another living car.
        if (IsMainPlayer)
        {      
            while (_timeUntilRespawn > 0)
            {
                if (!needReset && CameraController.target != null)
                {
                    CarScript car = CameraController.target.GetComponent<CarScript>();
                    needReset = car == null || !car.damageable.isAlive;
                }

                if (needReset)
                {
                    CarScript[] cars = PlayersList.Where(car => car.ViewId != Player.ViewId).ToArray();

                    bool anyAlive = false;
                    if (_lastSeenCarIndex >= cars.Length)
                    {
                        _lastSeenCarIndex = 0;
                    }
                    // The search wraps from the cursor over all other cars and skips the cursor
                    // itself. With 3 cars and cursor 1, it checks 2, then 0.
                    for (int i = _lastSeenCarIndex; i < cars.Length + _lastSeenCarIndex; i++)
                    {
                        int currentIndex = i % cars.Length;
                        CarScript car = cars[currentIndex];
                        if (car.damageable.isAlive && currentIndex != _lastSeenCarIndex)
                        {   
                            CameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
                            CameraController.target = car.transform;
                            anyAlive = true;
                            _lastSeenCarIndex = currentIndex;
                            needReset = false;
                            break;
                        }
                    }

                    // With no living car to watch, the camera drops its target and switches to
                    // orbit mode.
                    if (!anyAlive)
                    {
                        CameraController.target = null;
                        CameraController.mode = EVP.VehicleCameraController.Mode.MouseOrbit;
                    }
                }

                _timeUntilRespawn -= Time.deltaTime;

                yield return null;
            }
        }
        else
        {
            while (_timeUntilRespawn > 0)
            {
                _timeUntilRespawn -= Time.deltaTime;                
                yield return null;
            }            
        }

        if (PhotonView.isMine)
        {
            if (IsBot || IsPlayerBot )
            {
                if (Lives <= 0)
                {
                    yield break;
                }
                _currentCarId = CarsAlive.FirstOrDefault(kv => kv.Value).Key;

                ApplyStateView(_currentCarId, false);
            }
        }

        // The main player respawns in whichever car CarsModule currently marks as active.
        if (IsMainPlayer)
        {
            _currentCarId = _carsModule.ActiveCarId;
        }
        
        OnResetFinished();

        TryApplyInvinsibility();            
    }

    /// <summary>
    /// During a match, a death costs a life, marks the current car dead and republishes the state
    /// from the owner. The respawn flow, death event, fire and fade follow in every phase.
    /// </summary>
    void OnDeath(int killerId)
    {
        if (!IsBeforeMatch)
        {
            Lives--;
            CarsAlive[_currentCarId] = false;

            if (photonView.isMine)
            {
                SetLocalPlayerState();
            }
        }

        OnDeathReset(2.4f);

        if (CarDeath != null)
        {
            CarDeath(killerId, this);            
        }

        SetOnFire(true);
        _bodyChanger.FadeOut(2f); 
        
        // A kill by the main player while its pickup damage bonus is active is recorded.
        if (killerId == Player.photonView.viewID)
        {
            if (Player.GetEffect(EffectType.PickUpExtraDamage) != null)
            {
                _battleResultsCollector.KillUnderPickupDamageBonus();
            }
        }
    }

    /// <summary>
    /// With no lives left, the respawn delay becomes float.MaxValue, so only ResetTimer can end it,
    /// and the main player's squad flags are all revived. Every effect is stripped, and a new
    /// ResetAfterDeath replaces any running one.
    /// </summary>
    private void OnDeathReset(float effectTime)
    {
        if (Lives == 0)
        {
            _resetAfterDeathTime = float.MaxValue;

        }
        if (IsMainPlayer)
        {
            _rigidbody.useGravity = false;

            if (aura != null)
            {
                aura.SetAuraEnabled(false);
            }
            
            if (Lives == 0)
            {
                foreach (string key in CarsAlive.Keys.ToList())
                {
                    CarsAlive[key] = true;
                }
            }

            CarSmoke.gameObject.SetActive(false);

            _gui.Hide<MatchStatisticScreen>();
        }
        else
        {
            _healthbar.MoveNumbersToPool();
            _healthbar.ContentCanvasGroup.alpha = 0;
            if (_offscreenIndicator != null)
            {
                _offscreenIndicator.gameObject.SetActive(false);
            }
        }

        _carFlares.gameObject.SetActive(false);

        // Removing index 0 until the list is empty lets RemoveEffect update flags and HUD for each
        // effect while the list shrinks.
        while(currentEffects.Count > 0)
        {
            RemoveEffect(currentEffects[0]);
        }

        if (_resetAfterDeath != null)
        {
            StopCoroutine(_resetAfterDeath);
        }

        if (Lives >= -1)
        {
            _resetAfterDeath = StartCoroutine(ResetAfterDeath(_resetAfterDeathTime, effectTime));
        }
    }

    /// <summary>
    /// Once a second, while alive, heals every car of this team within HealerRegenRadius, this car
    /// included, by HealerRegenPerSec.
    /// </summary>
    IEnumerator RegenFriends()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            if (damageable.isAlive)
            {
                foreach (var car in PlayersList)
                {
                    if (car.Team == Team)
                    {
                        if ((car.transform.position - transform.position).magnitude <= _abilitiesSettings.HealerRegenRadius)
                        {
                            car.damageable.Heal(photonView.viewID, _abilitiesSettings.HealerRegenPerSec);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Overwrites the damage factor every frame: the upgrade factor plus FocusDamageFactor while
    /// hit points are at or above the upgrade's maximum.
    /// </summary>
    IEnumerator IncreaseDamageOnFullHp()
    {
        Effect focusEffect = new Effect(EffectType.Focus);

        while (true)
        {
            bool focus = damageable.hitpoints >= _upgradeDef.HitPoints;

            WeaponController.DamageKoeff = focus ? _abilitiesSettings.FocusDamageFactor + _upgradeDef.DamageKoeff : _upgradeDef.DamageKoeff;

            if (focus && !currentEffects.Contains(focusEffect))
            {
                AddEffect(focusEffect);
            }
            if (!focus && currentEffects.Contains(focusEffect))
            {
                RemoveEffect(focusEffect);
            }
            yield return null;
        }
    }

    /// <summary>
    /// The bonus grows linearly with missing health. At 250 of 1000 hp the factor is 0.75 ×
    /// RadeDamageFactor plus the upgrade factor.
    /// </summary>
    IEnumerator IncreaseDamageOnLowHp()
    {
        Effect rageEffect = new Effect(EffectType.Rage);

        while (true)
        {
            float hpPercent = damageable.hitpoints / _upgradeDef.HitPoints;
            bool rage = hpPercent < 1;

            WeaponController.DamageKoeff = (1 - hpPercent) * _abilitiesSettings.RadeDamageFactor + _upgradeDef.DamageKoeff;

            if (rage && !currentEffects.Contains(rageEffect))
            {
                AddEffect(rageEffect);
            }
            if (!rage && currentEffects.Contains(rageEffect))
            {
                RemoveEffect(rageEffect);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits until the car is grounded and the throttle is non-zero, then applies the start boost
    /// for SedanTimeIncreaseSpeedOnStart seconds. The speed overlay's opacity follows the throttle
    /// at 4 per second, up to 0.45. After the boost, the overlay fades out over 0.25 s.
    /// </summary>
    IEnumerator IncreaseSpeedOnStart()
    {
        if (IncreaseSpeedEffect != null)
        {
            RemoveEffect(IncreaseSpeedEffect);
        }

        int _Opacity = Shader.PropertyToID("_Opacity");

        while (IsCarFlying || _vehicleController.throttleInput == 0)
        {
            yield return null;
        }

        IncreaseSpeedEffect = AddEffect(EffectType.FastStart, true);
        IncreaseSpeedEffect.isUsed = true;
        _vehicleController.BoostKoeff = _abilitiesSettings.SedanChangeSpeedOnStartKoeff;
        _vehicleController.VehicleSpeed.BmwSpeedBoostApplied = true;

        float totalTime = _abilitiesSettings.SedanTimeIncreaseSpeedOnStart;
        float timeLeft = totalTime;
        float opacity = 0;

        speedEffect.enabled = true;

        while (timeLeft > 0)
        {
            if (_vehicleController.throttleInput > 0)
            {
                opacity += 4 * Time.deltaTime;
            }
            else
            {
                opacity -= 4 * Time.deltaTime;
            }

            opacity = Mathf.Clamp01(opacity);
            speedEffect.material.SetFloat(_Opacity, 0.45f * opacity);

            timeLeft -= Time.deltaTime;
            IncreaseSpeedEffect.progress = timeLeft / totalTime;
            yield return null;
        }        

        _vehicleController.VehicleSpeed.BmwSpeedBoostApplied = false;
        _vehicleController.BoostKoeff = 1;

        IncreaseSpeedEffect.isDone = true;

        RemoveEffect(IncreaseSpeedEffect);
        IncreaseSpeedEffect = null;

        timeLeft = 1;

        while (timeLeft > 0)
        {
            speedEffect.material.SetFloat(_Opacity, 0.45f * timeLeft);
            timeLeft -= 4 * Time.deltaTime;
            yield return null;
        }

        speedEffect.enabled = false;
    }

    /// <summary>
    /// In GrabPoints, the score of this unit is the count of its scoreboard items, mirrored to the
    /// healthbar and offscreen indicator when they exist.
    /// </summary>
    private void ScoreboardStateHolderOnOnUpdateState()
    {
        if (GameModePicker.GameMode == GameMode.GrabPoints)
        {
            ScoreboardPlayerState state =  _scoreboardStateHolder.State.Players.FirstOrDefault(x => x.UnitId == UnitId);

            if (state != null)
            {
                CurrScore = state.Items.Count;
                if (_healthbar != null)
                {
                    _healthbar.Score = state.Items.Count;
                }

                if (_offscreenIndicator != null)
                {
                    _offscreenIndicator.Score = state.Items.Count;
                }
            }
        }
    }

    public void TurnOnColliderSafely()
    {
        StartCoroutine(TurnOnColliderSafelyCr());
    }

    /// <summary>
    /// The hit box is re-enabled only once it no longer overlaps another car.
    /// </summary>
    IEnumerator TurnOnColliderSafelyCr()
    {
        while (_collisionChecker.CollidingWithCar())
        {
            yield return null;
        }

        damageable.hitBox.enabled = true;
    }
    /// <summary>
    /// The fire emitter runs at 30 particles per second while on and stops emitting when off.
    /// </summary>
    void SetOnFire(bool isOn)
    {
        var emission = fireEffect.emission;
        emission.rateOverTime = isOn ? 30f : 0f;
    }

    void SetIsHealed(bool isOn)
    {
        var emission = healEffect.emission;
        emission.rateOverTime = isOn ? 30f : 0f;
    }

    /// <summary>
    /// Does nothing while disconnected. Otherwise it updates the healthbar, copies the selector's
    /// target to the weapon, and runs main-player camera, damage-list and flight bookkeeping.
    /// Remote cars play audio only within 20 units of the player. The synced fire and heal flags
    /// drive the emitters on every client.
    /// </summary>
    void Update()
    {
        if (!PhotonNetwork.connected)
        {
            return;
        }

        UpdateHealthBar();

        if (WeaponController.TurretController.TargetSelector)
        {
            var target = WeaponController.TurretController.TargetSelector.targetCar;
            if (target != null)
            {
                WeaponController.targetCar = target;
            }
        }

        if (IsMainPlayer)
        {
            if (TargetSelector.enabled)
            {
                if (TargetSelector.targetCar != null)
                {
                    CameraController.smoothFollow.secondaryTarget = TargetSelector.targetCar.transform;
                }
                else
                {
                    CameraController.smoothFollow.secondaryTarget = null;
                }
            }

            if (TargetArea.instance == null)
            {
                Debug.Log("TargetArea.instance == null");
                return;
            }

            for (int i = RecentlyDamagedPlayers.Count - 1; i >= 0; i--) //Refresh damaged for main player list
            {
                RecentlyDamagedPlayers[i].Time -= Time.deltaTime;
                if (RecentlyDamagedPlayers[i].Time <= 0)
                {
                    RecentlyDamagedPlayers.RemoveAt(i);
                }
            }

            if (IsCarFlying)
            {
                _flightTimer += Time.deltaTime;
            }
            else
            {
                // A long flight is scored on landing only if damage was dealt while airborne;
                // either way the counters reset.
                if (IsCarFlyingForLong && IsDamageDealtInAir)
                {
                    _battleResultsCollector.OnFlightDamage(CurrentCarId);
                }
                ResetFlightDamage();
            }
        }
        else if (Player != null)
        {
            _vehicleAudioScript.DoAudio = (Player.transform.position - transform.position).sqrMagnitude < 20 * 20;
        }

        SetOnFire(isOnFire);
        SetIsHealed(isHealed);

        foreach (var kvp in healEffects)
        {
            kvp.Value.progress += Time.deltaTime;
            if (kvp.Value.progress >= 0)
            {
                toRemove.Add(kvp.Key);
                RemoveEffect(kvp.Value);
            }                        
        }

        for (int i = 0; i < toRemove.Count; i++)
        {
            int id = toRemove[i];
            healEffects.Remove(id);
        }
        toRemove.Clear();
    }

    void ResetFlightDamage()
    {
        IsDamageDealtInAir = false;
        _flightTimer = 0;
    }

    /// <summary>
    /// Starts with an empty handler, so it can be invoked without a null check.
    /// </summary>
    public static event Action<CarScript> OnCarScriptDestroyed = (car) => {};

    /// <summary>
    /// Removes the HUD effects of the main player, unregisters the car, destroys its widgets and
    /// unsubscribes from the scoreboard.
    /// </summary>
    void OnDestroy()
    {
        OnCarScriptDestroyed(this);

        if (IsMainPlayer)
        {
            foreach (Effect effect in currentEffects)
            {
                _hud.RemoveEffect(effect);
            }
        }

        PlayersList.Remove(this);
        _healthbarSpawner.ForceDestroy();
        _targetMarkerSpawner.ForceDestroy();
        _targetOffscreenIndicatorSpawner.ForceDestroy();

        if (IsMainPlayer)
        {
            Player = null;
            // The player's car gone, the match is over for this client (a bot's car gone is not).
            IsBeforeMatch = true;
        }

        if (_scoreboardStateHolder != null)
        {
            _scoreboardStateHolder.OnUpdateState -= ScoreboardStateHolderOnOnUpdateState;
        }
        CarsAlive.Clear();
    }

    public static void ResetVehicle()
    {
        if (Player != null && Player.IsMainPlayer)
        {
            Player.ResetThisVehicle();
        }
    }

    /// <summary>
    /// Only the owning client restores and repairs the car.
    /// </summary>
    public void ResetThisVehicle()
    {
        if (!photonView.isMine)
        {
            return;
        }

        _carRestoreScript.ResetCar();
        _vehicleDamage.Repair();
    }

    /// <summary>
    /// Linear scan of PlayersList; returns null when no registered car has that view id.
    /// </summary>
    public static CarScript GetByViewId(int viewId)
    {
        for (int i = 0; i < CarScript.PlayersList.Count; i++)
        {
            CarScript car = PlayersList[i];
            if (car.ViewId == viewId)
            {
                return car;
            }
        }
        return null;
    }

    public static CarScript GetByUnitId(int unitId)
    {
        return PlayersList.FirstOrDefault(x => x.UnitId == unitId);
    }

    /// <summary>
    /// Returns false with an error if either car is not registered. A car with Team.None is logged
    /// but still compared.
    /// </summary>
    public static bool IsTeammates(int firstViewId, int secondViewId)
    {
        CarScript firstCar = GetByViewId(firstViewId);
        CarScript secondCar = GetByViewId(secondViewId);

        if (firstCar == null || secondCar == null)
        {
            Debug.LogErrorFormat("Checking team for non existed car Id: {0}, {1}, Id: {2}, {3}", firstViewId, firstCar, secondViewId, secondCar);
            return false;
        }

        if (firstCar.Team == Team.None || secondCar.Team == Team.None)
        {
            Debug.LogErrorFormat("One of cars has unknown team: viewId {0}, team {1}, viewId {2}, team {3}", firstViewId, firstCar.Team, secondViewId, secondCar.Team);
        }

        return firstCar.Team == secondCar.Team;
    }

    public int ViewId => PhotonView.viewID;

    public IEnumerable<CarScript> Enemies => PlayersList.Where(x => x.Team != Team);
    public IEnumerable<CarScript> Teammates => PlayersList.Where(x => x.Team == Team);

    public bool IsMainPlayer => Player == this;

    public bool IsBot
    {
        get { return _isBot; }
        set { _isBot = value; }
    }

    public void DestroyCar()
    {
        if (!PhotonView.isMine)
        {
            return;
        }

        PhotonNetwork.Destroy(PhotonView);
    }

    /// <summary>
    /// Disables invisibility and the aura, and places the camera at the mode's overview pose with a
    /// 60° field of view. The closing ResetCameraAndHud then re-enables the camera in follow mode
    /// on this car.
    /// </summary>
    void ResetBeforeMatch()
    {
        CarInvisibilityEffect carInvisibilityEffect = GetComponentInChildren<CarInvisibilityEffect>();
        if (carInvisibilityEffect)
        {
            carInvisibilityEffect.Disable();
        }

        if (IsMainPlayer)
        {
            if (aura != null)
            {
                aura.SetAuraEnabled(false);
            }

            CarSmoke.gameObject.SetActive(true);

            if (GameModePicker.instance != null)
            {
                var gameMode = GameModePicker.instance.GameModeObject;
                CameraController.transform.position = gameMode.overviewCameraPosition.position;
                CameraController.transform.rotation = gameMode.overviewCameraPosition.rotation;
            }
            CameraController.target = null;
            CameraController.mode = EVP.VehicleCameraController.Mode.LookAt;
            CameraController.enabled = false;

            CameraController.GetComponentInChildren<Camera>().fieldOfView = 60;

            var cameraSpeedEffects = CameraController.GetComponentInChildren<CameraSpeedEffects>(true);
            cameraSpeedEffects.enabled = false;
        }

        _carFlares.gameObject.SetActive(false);        

        ResetCameraAndHud();
    }

    public CollisionChecker CollisionChecker => _collisionChecker;

    /// <summary>
    /// A new master client takes over the cars of inactive players as bots, leaving bots and its
    /// own car alone.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (PhotonNetwork.isMasterClient && !_isBot)
        {
            if (!IsMainPlayer && photonView.owner.IsInactive)
            {
                BecomeBot();
            }
        }
    }

    /// <summary>
    /// Applies only to the car whose unit id equals the player's actor id. It shows or hides the
    /// disconnect overlay, and the master client turns an inactive player's car into a bot.
    /// </summary>
    public override void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
    {
        base.OnPhotonPlayerActivityChanged(otherPlayer);

        if (GetByUnitId(otherPlayer.ID) != this)
        {
            return;
        }

        if (!IsMainPlayer)
        {
            _healthbar.DisconnectCanvasGroup.alpha = otherPlayer.IsInactive ? 1 : 0;
        }

        if (PhotonNetwork.isMasterClient && otherPlayer.IsInactive)
        {
            BecomeBot();
        }
    }

    /// <summary>
    /// When this client receives ownership of this view, it records itself as owner and republishes
    /// the player state.
    /// </summary>
    public override void OnOwnershipTransfered(object[] viewAndPlayers)
    {
        base.OnOwnershipTransfered(viewAndPlayers);

        PhotonView pv = viewAndPlayers[0] as PhotonView;
        PhotonPlayer newOwner = viewAndPlayers[1] as PhotonPlayer;

        if (pv != null && pv.viewID == photonView.viewID && newOwner != null && newOwner.ID == PhotonNetwork.player.ID)
        {
            _owner = newOwner.ID;
            SetLocalPlayerState();
        }
    }
}
