/*
 * Runs a debug scene for timing how long the player takes to destroy bot cars. Start waits for the
 * join component and the spawn points, injects dependencies, trims the HUD and places the player
 * car at a fixed spawn point. OnGUI draws two buttons for each bot preset. Either button resets
 * the player car and replaces all bots with fresh ones at the preset's points; the second button
 * turns each bot 90 degrees. SpawnBot strips the bots' driving and targeting. Update holds alive
 * bots still and advances the on-screen timer from the player's first shot until every bot is
 * dead.
 */
using System.Collections;
using System.Collections.Generic;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using DraviBex.Utils;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
public class DebugGameMode : MonoBehaviour
{
	private string cubePrefabName = "pickable_barrel";
    
    [Dependency]
    private CarsModule _carsModule;
    [Dependency]
    private Gui _gui;
    [Dependency]
    private LocalizationData _localizationData;
    [Dependency]
    private SpritesDatabase _spritesDatabase;
    [Dependency]
    private DefinitionsContainer _definitionsContainer;
    [Dependency]
    private NamesHolderRegistry _namesHolderRegistry;
    [Dependency]
    private SpawnPoints _spawnPoints;
    [Dependency]
    private BattleResultsCollector _battleResultsCollector;

    /// <summary>
    /// Scene transform where the player car is placed at start and on every preset reset.
    /// </summary>
    public Transform playerStawnPoint;
    string steerAxis = "Horizontal";
    string throttleAndBrakeAxis = "Vertical";
    public BotSpawnPreset[] botSpawnPresets;

    private int missionStepIndex;
    private int currentWaypointIndex;
    /// <summary>
    /// Player car instance, set by Start and reused by Update and OnGUI.
    /// </summary>
    private GameObject carGo;
    /// <summary>
    /// Seconds added in Update while shooting has started and at least one bot is alive; SpawnBot
    /// sets it back to zero.
    /// </summary>
    private float destructionTimer;
    /// <summary>
    /// Set to true by Update on the first frame the player's weapon reports shooting; SpawnBot
    /// clears it.
    /// </summary>
    private bool startedShooting;

    [Header("Player")]
    public string PlayerCarUpgrade = "Sedan_0";
    public string PlayerWeaponUpgrade = "Vulcan_0";

    [Header("Bot")]
    public string BotCarUpgrade = "Sedan_0";
    public string BotWeaponUpgrade = "Vulcan_0";

    
    private string[] buttonNamesHor = new string[] { "Setup 1 --", "Setup 2 --", "Setup 3 --", "Setup 4 --", "Setup 5 -- --", "Setup 6 --", "Setup 7 --", "Setup 8 --", "Setup 9 --", "Setup 10 --", "Setup 11 --" };
    private string[] buttonNamesVer = new string[] { "Setup 1 |", "Setup 2 |", "Setup 3 |", "Setup 4 |", "Setup 5 | |", "Setup 6 |", "Setup 7 |", "Setup 8 |", "Setup 9 |", "Setup 10 |", "Setup 11 |" };
    
    /// <summary>
    /// Bot cars from the latest preset, destroyed and cleared before the next preset spawns.
    /// </summary>
    private List<GameObject> bots = new List<GameObject>();
    private Texture2D timerBackground;
    // Use this for initialization
    void Awake()
    {
        // Awake runs before any Start in the scene, so the game mode is already set when Start
        // methods run.
        GameModePicker.GameMode = GameMode.DebugScene;
    }

    IEnumerator Start()
    {
        var joiner = GetComponent<ConnectAndJoinDebugScene>();
        // Polls once per frame; dependency injection and view id allocation happen only after the
        // joiner reports started.
        while (!joiner.started)
        {
            yield return null;
        }

        // Fills the [Dependency] fields; before this call they are null.
        ContainerHolder.Container.BuildUp(this);
        _battleResultsCollector.OnNewBattleStarted(true);

        var gui = ContainerHolder.Container.Resolve<Gui>();
        var hud = gui.Show<HUD>();
        hud.ClearHud(true);

        // Spawning waits until the spawn points are initialized.
        while (!_spawnPoints.Initialized)
        {
            yield return null;
        }
        
        var skirmishPanel = hud.gameObject.FindInChildren("SkirmishPanel");
        skirmishPanel.SetActive(false);
        var grabPointsPanel = hud.gameObject.FindInChildren("GrabPointsPanel");
        grabPointsPanel.SetActive(false);
        var statisticButton = hud.gameObject.FindInChildren("StatisticButton");
        statisticButton.SetActive(false);

        var carState = new CarState();
        carState.CarId = PlayerCarUpgrade.Split('_')[0];
        carState.UpgradeId = PlayerCarUpgrade;
        carState.MainWeaponId = PlayerWeaponUpgrade.Split('_')[0];
        carState.MainWeaponUpgradeId = PlayerWeaponUpgrade;

        hud.SetStatusText(string.Empty);
        hud.SetTime(0);
        
        // The prefab is instantiated locally, so the view owner and a newly allocated view id are
        // assigned by hand.
        carGo = Instantiate(Resources.Load("Car")) as GameObject;
        var view = carGo.GetComponent<PhotonView>();
        view.ownerId = PhotonNetwork.player.ID;
        view.viewID = PhotonNetwork.AllocateViewID();

        var car = carGo.GetComponent<CarScript>();
        CarScript.Player = car;
        car.SpawnCar(carState, TestPlugins.DesertWars.Protobuff.Team.Alpha, 0, false);

        var playerVC = carGo.GetComponent<EVP.VehicleController>();
        var carRestore = carGo.GetComponent<CarRestoreScript>();
        // Restore is turned off so the restore script does not act on the player car in this
        // scene.
        carRestore.enabled = false;

        // The transform is set after SpawnCar, so the spawn point decides where the car stands.
        carGo.transform.position = playerStawnPoint.position;
        carGo.transform.rotation = playerStawnPoint.rotation;

        yield break;
    }

    void Update()
    {
        // With no bots spawned the timer and shot detection stay idle.
        if(bots.Count > 0)
        {
            bool anyAlife = false;
            foreach(var bot in bots)
            {
                var damageable = bot.GetComponent<Damageable>();
                // Alive bots have their linear and angular velocity zeroed every frame, which
                // keeps them as stationary targets.
                if(damageable.isAlive)
                {
                    bot.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    bot.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                }
                // Becomes true if even one bot is alive.
                anyAlife = anyAlife || damageable.isAlive;
            }
            
            if(!startedShooting && carGo.GetComponentInChildren<Forge3D.F3DFXController>().IsShooting)
            {
                startedShooting = true;
            }
            
            if(startedShooting)
            {
                // The timer freezes once every bot is dead and then shows the time taken to
                // destroy them all.
                if(anyAlife)
                {
                    destructionTimer += Time.deltaTime;
                }
            }
        }
    }

    Texture2D MakeTex(int width, int height, Color col)
    {
        // Fills width*height pixels with a single colour; a 2x2 texture gets 4 pixels.
        Color[] pix = new Color[width * height];

        for (int i = 0; i < pix.Length; i++)
            pix[i] = col;
        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();

        return result;

    }

    void OnGUI()
    {
        // One horizontal row per preset, with a vertical-variant and a horizontal-variant button.
        for(int i=0; i<botSpawnPresets.Length; i++)
        {
            GUILayout.BeginHorizontal();
            if(GUILayout.Button(botSpawnPresets[i].verticalName))
            {
                // Before new bots appear, the player car is respawned with the same setup, moved
                // back to the spawn point and stopped.
                var carState = new CarState();
                carState.CarId = PlayerCarUpgrade.Split('_')[0];
                carState.UpgradeId = PlayerCarUpgrade;
                carState.MainWeaponId = PlayerWeaponUpgrade.Split('_')[0];
                carState.MainWeaponUpgradeId = PlayerWeaponUpgrade;

                var playerCar = carGo.GetComponent<CarScript>();
                playerCar.SpawnCar(carState, TestPlugins.DesertWars.Protobuff.Team.Alpha, 0, false);

                carGo.transform.position = playerStawnPoint.position;
                carGo.transform.rotation = playerStawnPoint.rotation;

                carGo.GetComponent<Rigidbody>().velocity = Vector3.zero;
                carGo.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                
                // All previous bots are removed before new ones spawn, so bots from different
                // presets never mix.
                for(int deleteBot=0; deleteBot<bots.Count; deleteBot++)
                {
                    Destroy(bots[ deleteBot ]);
                }
                bots.Clear();

                for(int j=0; j<botSpawnPresets[i].spawnPoints.Count; j++)
                {
                    var point = botSpawnPresets[i].spawnPoints[j];
                    // Each bot spawns in its own coroutine; every SpawnBot call also resets the
                    // timer and the shooting latch.
                    StartCoroutine(SpawnBot(point.point.position, point.point.rotation, point.health));
                }
            }

            if(GUILayout.Button(botSpawnPresets[i].horizontalName))
            {
                var carState = new CarState();
                carState.CarId = PlayerCarUpgrade.Split('_')[0];
                carState.UpgradeId = PlayerCarUpgrade;
                carState.MainWeaponId = PlayerWeaponUpgrade.Split('_')[0];
                carState.MainWeaponUpgradeId = PlayerWeaponUpgrade;

                var playerCar = carGo.GetComponent<CarScript>();
                playerCar.SpawnCar(carState, TestPlugins.DesertWars.Protobuff.Team.Alpha, 0, false);

                carGo.transform.position = playerStawnPoint.position;
                carGo.transform.rotation = playerStawnPoint.rotation;

                carGo.GetComponent<Rigidbody>().velocity = Vector3.zero;
                carGo.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

                for (int deleteBot = 0; deleteBot < bots.Count; deleteBot++)
                {
                    Destroy(bots[deleteBot]);
                }
                bots.Clear();

                for (int j = 0; j < botSpawnPresets[i].spawnPoints.Count; j++)
                {
                    var point = botSpawnPresets[i].spawnPoints[j];
                    // Multiplying by a 90 degree turn about the up axis turns each bot sideways
                    // relative to its spawn point's rotation.
                    StartCoroutine(SpawnBot(point.point.position, point.point.rotation * Quaternion.AngleAxis(90f, Vector3.up), point.health));
                }
            }
            GUILayout.EndHorizontal();
        }
        
        if(carGo != null)
        {
            // Toggles the player's weapon controller; IsShooting is cleared so a shot in progress
            // does not carry over the toggle.
            var fc = carGo.GetComponent<CarScript>().WeaponController;
            if(GUILayout.Button( !fc.enabled ? "Weapon: Off" : "Weapon: On" ))
            {
                fc.enabled = !fc.enabled;
                fc.IsShooting = false;
            }
        }
        var guiStyle = new GUIStyle();
        // The 2x2 background texture is built once and reused on later OnGUI calls.
        if (timerBackground == null)
        {
            timerBackground = MakeTex(2, 2, Color.black);
        }
        guiStyle.normal.background = timerBackground;
        GUILayout.BeginHorizontal(guiStyle);
        GUI.color = Color.green;
        // The timer label is drawn green at size 30 with two decimals, for example 12.34;
        // GUI.color is then set back to white.
        var time = new GUIStyle("label");
        time.fontSize = 30;
        GUILayout.Space(10);
        GUILayout.Label(destructionTimer.ToString("0.00"), time);
        GUI.color = Color.white;
        GUILayout.EndHorizontal();
    }

    void OnDestroy()
    {
        if (timerBackground != null)
        {
            // A Texture2D created in code is a Unity object that garbage collection does not free,
            // so it is destroyed explicitly.
            Destroy(timerBackground);
        }
    }

    /// <summary>
    /// health is a fraction of max hitpoints, for example 0.5 with 200 max gives 100; the default 0
    /// keeps the hitpoints set by SpawnCar.
    /// </summary>
    IEnumerator SpawnBot(Vector3 position, Quaternion rotation, float health = 0f)
    {
        destructionTimer = 0f;
        startedShooting = false;

        // The bot is added to the list at once, so a preset reset can destroy it even while this
        // coroutine is still waiting.
        var botGo = Instantiate(Resources.Load("Car")) as GameObject;
        bots.Add(botGo);
        var view = botGo.GetComponent<PhotonView>();
        view.ownerId = PhotonNetwork.player.ID;
        view.viewID = PhotonNetwork.AllocateViewID();
        // Registers the localized "Enemy" label under the bot's view id.
        _namesHolderRegistry.RegisterUnit( view.viewID, _localizationData.Get("Enemy") );

        var botCarState = new CarState();
        botCarState.CarId = BotCarUpgrade.Split('_')[0];
        botCarState.UpgradeId = BotCarUpgrade;
        botCarState.MainWeaponId = BotWeaponUpgrade.Split('_')[0];
        botCarState.MainWeaponUpgradeId = BotWeaponUpgrade;

        var botCar = botGo.GetComponent<CarScript>();
        // The bot's unit id is its view id, the same key used for the name registry.
        botCar.UnitId = view.viewID;
        botCar.SpawnCar(botCarState, TestPlugins.DesertWars.Protobuff.Team.Beta, 0, true);

        botCar.transform.position = position;
        botCar.transform.rotation = rotation;

        var botBrain = botCar.GetComponent<BotBrain>();
        // Waits frame by frame until a BotBrain exists, because the AI components disabled below
        // are only touched after that.
        while(botBrain == null)
        {
            botBrain = botCar.GetComponent<BotBrain>();
            yield return null;
        }

        // Bot input, target selection and path following are disabled and the vehicle inputs are
        // zeroed, which leaves the bot idle and unarmed in movement.
        var vbc = botGo.GetComponent<VehicleBotInput>();
        vbc.enabled = false;

        var vc = botGo.GetComponent<EVP.VehicleController>();
        vc.throttleInput = 0;
        vc.brakeInput = 0;
        vc.steerInput = 0;

        var targetSelector = botCar.GetComponentInChildren<TargetSelector>();
        targetSelector.enabled = false;

        var vehiclePath = botCar.GetComponentInChildren<VehiclePath>();
        vehiclePath.enabled = false;

        // Zero skips the override, so the bot keeps its spawned hitpoints.
        if (health != 0f)
        {
            botCar.damageable.hitpoints = botCar.damageable.maxHitpoints * health;
        }
    }
}
}
