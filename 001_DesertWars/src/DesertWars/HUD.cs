/*
 * Drives the in-match heads-up display for a car-combat match. Each frame it reads the local
 * player's car to redraw the health and barrier bars, the segment bars, the damage-direction
 * arrows and the main ability's progress, and it pulses the score backgrounds and warnings. Team
 * rosters are rebuilt from the shared scoreboard state whenever the scoreboard, the car selection
 * or a car reset raises an event. Each roster slot is then filled by a coroutine that waits for
 * that unit's car to exist. Effects arrive through AddEffect and RemoveEffect: the main effect
 * owns the status bar and text, and the others borrow icons from a reusable pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using DraviBex.Localization;
using DraviBex.Mp;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using DraviBex.Utils;
using TestPlugins.DesertWars.Protobuff;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace DesertWars
{
    public class HUD : MonoBehaviour
    {
        /// <summary>
        /// Injected fields are set only when Awake calls ContainerHolder.Container.BuildUp, so they
        /// are null before that.
        /// </summary>
        [Dependency]
        private Gui _gui;

        [Dependency]
        private ScoreboardStateHolder _scoreboardStateHolder;

        [Dependency]
        private DefinitionsContainer _definitionsContainer;
        [Dependency]
        private CarsModule _carsModule;
        [Dependency]
        private LocalizationData _localizationData;
        [Dependency]
        private GrabPointsGameMode _gameMode;
        [Dependency]
        private UpdateProvider _updateProvider;
        [Dependency]
        private SharedTime _sharedTime;

        /// <summary>
        /// Every HUD sprite is looked up here by name, built from prefixes such as "hud_",
        /// "killfeed_" and "ability_" plus a definition's Icon.
        /// </summary>
        [SerializeField] private SpriteAtlas _spritesDatabase;

        [SerializeField] private GameObject _grabPointsPanel;
        [SerializeField] private CanvasGroup _controlsGroup;

        [SerializeField] private CanvasGroup _menuButton;

        [SerializeField] private KillFeed _killFeed;
        public EventsFeed EventsFeed;

        [Header("Drive Buttons")]
        public AxisTouchButton Throttle;
        public AxisTouchButton Brake;
        public AxisTouchButton Left;
        public AxisTouchButton Right;

        [Header("Skirmish")]
        [SerializeField] private GameObject _skirmishPanel;
        [SerializeField] private TextMeshProUGUI _skirmishDescription;

        [Header("Scores")]
        public GameObject scoresGroup;

        [SerializeField] private TeamPoints _playerTeam;
        [SerializeField] private TeamPoints _enemyTeam;

        [SerializeField] private Image _playerScoreBackground;
        [SerializeField] private Image _enemyScoreBackground;

        [SerializeField] private Material _myTeamMaterial;
        [SerializeField] private Material _enemyTeamMaterial;

        /// <summary>
        /// The last points passed to SetPoints for each side. Update turns them into background
        /// alpha through UpdateScoreBackground.
        /// </summary>
        private int _playerScore, _enemyScore;

        [Header("Health")]
        public GameObject _healthBarGroup;

        [SerializeField] private Image _healthBar;
        [SerializeField] private Image _armorBar;
        [SerializeField] private Image _barrier;
        [SerializeField] private HorizontalLayoutGroup _barsLayout;

        /// <summary>
        /// Segment objects over the health bar. SetMaxHealth enables the first count of them, one
        /// per _healthPerBar points.
        /// </summary>
        [SerializeField] private GameObject[] _bars;
        [SerializeField] private TextMeshProUGUI _currentHealth;
        [SerializeField] private TextMeshProUGUI _maxHealth;

        [SerializeField] private RadialHealthBarWidget _radialHealthBar;

        [SerializeField] private Image _healthBase;

        /// <summary>
        /// The barrier image's colour, captured in Awake. It is the blink's lerp target and is
        /// restored when blinking stops.
        /// </summary>
        private Color _baseBarrirerBarColor;

        [Header("Messages")]
        [SerializeField] private TextMeshProUGUI _timer;
        [SerializeField] private TextMeshProUGUI _statusLine;

        [SerializeField] private GameObject _inactivityLine;
        [SerializeField] private TextMeshProUGUI _inactivityText;

        [Header("Input")]
        public GameObject _movementButtons;
        [SerializeField] private GameObject _movementJoystick;

        [Header("Barrel")]
        public GameObject _barrelCounter;

        [SerializeField] private TextMeshProUGUI _barrelCounterText;

        [Header("Effects")]
        public GameObject effectsBlock;

        [SerializeField] private EffectIcon _effectIconPrefab;

        /// <summary>
        /// effectIcons holds the icons currently showing a non-main effect. effectsPool below holds
        /// every icon ever created, active or not, and AddEffect reuses its first inactive entry.
        /// </summary>
        private List<EffectIcon> effectIcons = new List<EffectIcon>();
        private List<EffectIcon> effectsPool = new List<EffectIcon>(8);

        /// <summary>
        /// Kept so that HUDMessage.ChangeWithTween receives the running status-line tween on the
        /// next change.
        /// </summary>
        private Sequence _statusLineTween;

        [Header("Effects")]
        public GameObject statsButton;
        public Image vignette;

        [Header("Status")]
        public CanvasGroup carStatusTextShadow;
        public CanvasGroup statusProgressBarBG;
        public CanvasGroup progressTextShadow;
        public TextMeshProUGUI carStatusText;
        public Image statusProgressBar;
        public Image segmentedStatusProgressBar;
        public Image segmentedStatusProgressBarReady;
        public Image mainEffectIcon;
        public TextMeshProUGUI progressText;
        public TargetArea targetArea;

        /// <summary>
        /// The last colour and blink flag given to SetCarStatusText. They are compared to skip
        /// identical calls, and the hide routine restores statusTextColor when blinking ends.
        /// </summary>
        private Color statusTextColor = Color.white;
        private Color statusProgressBarColor = Color.white;
        /// <summary>
        /// The last main-effect progress drawn. float.MinValue makes the first comparison in Update
        /// differ, so the first frame always redraws.
        /// </summary>
        private float _lastEffectProgress = float.MinValue;
        /// <summary>
        /// A builder shared by several methods. Each user sets Length to 0 before writing, so text
        /// from one call never carries into the next.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();

        public Color yellow;
        public Color red;
        bool blinkStatusText;

        [Header("Team panels")]
        public Image[] _playerTeamIcons;
        public TextMeshProUGUI[] _playerTeamCubes;
        public Image[] _enemyTeamIcons;
        public TextMeshProUGUI[] _enemyTeamCubes;

        [SerializeField] private CountdownTimer[] _playerTeamOnRespawn;
        [SerializeField] private CountdownTimer[] _enemyTeamOnRespawn;

        /// <summary>
        /// Unit ids shown in the player and enemy panels, in slot order. Index i pairs with the
        /// i-th icon, cube text and respawn timer.
        /// </summary>
        private List<int> _playerTeamIds = new List<int>();
        private List<int> _enemyTeamIds = new List<int>();

        [Header("Other")]
        public Crosshair Crosshair;

        public Transform hudLabels;
        public Transform healthbars;
        public Transform damageNumbers;
        public Image[] damageDirs;

        /// <summary>
        /// float.MinValue differs from any real 0..1 fraction, so the first UpdateHealthBar always
        /// pushes the real values into the bars.
        /// </summary>
        private float _healthValue = float.MinValue;
        private float _barrierValue = float.MinValue;
        /// <summary>
        /// Health points drawn per bar segment. With 50, a car with 175 max health gets 4 segments.
        /// </summary>
        private int _healthPerBar = 50;
        private int _lastHealthValue = int.MinValue;
        private int _maxHealthPoints;

        private GraphicRaycaster _graphicRaycaster;
        private GraphicRaycaster _graphicRaycasterPopups;
        /// <summary>
        /// The active effect flagged isMain, whose progress Update draws. It is null when there is
        /// none.
        /// </summary>
        private Effect mainEffect;

        private Coroutine setPanelsRoutine;
        /// <summary>
        /// wasMainEffectUsed latches on the frame the main effect becomes used, so the full bar and
        /// banner are set once rather than every frame.
        /// </summary>
        private bool wasMainEffectDone;
        private bool wasMainEffectUsed;

        /// <summary>
        /// Handle of the animated fade started by HideCarStatusProgress. ShowCarStatusProgress
        /// passes it to StopCoroutine.
        /// </summary>
        private Coroutine _hideRoutine;

        private void Awake()
        {
            // Pre-creates eight effect icons as siblings of the prefab. AddEffect creates more
            // when all eight are active.
            for (int i = 0; i < 8; ++i)
            {
                EffectIcon icon = Instantiate(_effectIconPrefab);
                icon.transform.SetParent(_effectIconPrefab.transform.parent);
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = Vector3.zero;
                effectsPool.Add(icon);
            }

            // Fills the [Dependency] fields; every later line that touches an injected field
            // relies on this running first.
            ContainerHolder.Container.BuildUp(this);
            _scoreboardStateHolder.OnUpdateState += ScoreboardStateHolderOnOnUpdateState;

            // Routes car changes to the same roster rebuild through the string overload.
            _carsModule.OnCarChanged.Subscribe(ScoreboardStateHolderOnOnUpdateState);
            
            _graphicRaycaster = _gui.Canvas.GetComponent<GraphicRaycaster>();
            _graphicRaycasterPopups = _gui.PopUpCanvas.GetComponent<GraphicRaycaster>();
            
            // Only real match modes seed the team panels immediately. None and DebugScene wait for
            // a later event.
            if (GameModePicker.GameMode != GameMode.None && GameModePicker.GameMode != GameMode.DebugScene)
            {
                ScoreboardStateHolderOnOnUpdateState();
            }
            
            // Starts with empty status text and an instantly hidden progress bar.
            _lastEffectProgress = float.MinValue;
            SetCarStatusText(string.Empty, Color.white, false);
            HideCarStatusProgress(false);

            _baseBarrirerBarColor = _barrier.color;

            _spritesDatabase.GetSprite("hud_white_rect");

            // These are static events, so they outlive this component. OnDestroy removes each of
            // the four subscriptions.
            CarScript.PlayerCarLoaded += OnPlayerCarLoaded;
            CarScript.CarDeath += OnCarDeath;
            CarScript.CarReset += OnCarReset;
            CarScript.CarReset += ScoreboardStateHolderOnOnUpdateState;
        }

        /// <summary>
        /// Adapter that lets the parameterless rebuild subscribe to events that pass a car.
        /// </summary>
        private void ScoreboardStateHolderOnOnUpdateState(CarScript obj)
        {
            ScoreboardStateHolderOnOnUpdateState();
        }

        private void OnEnable()
        {
        }

        void Update()
        {
            // Score backgrounds are recomputed every frame because the 9-point state animates.
            UpdateScoreBackground(_enemyScoreBackground, _enemyScore);
            UpdateScoreBackground(_playerScoreBackground, _playerScore);

            UpdateHealthBar();
            // The main and popup canvases accept UI raycasts only while some dialog is visible.
            // OnDisable and OnDestroy switch both back on.
            _graphicRaycasterPopups.enabled = _graphicRaycaster.enabled = _gui.AnyVisibleDialog;

            // PingPong over 0.5 yields 0..0.5, and 0.4 times that gives 0..0.2, so face dilate
            // swings between -0.1 and 0.1. The value is written to the font's shared material.
            _inactivityText.fontSharedMaterial.SetFloat("_FaceDilate", -0.1f + 0.4f * Mathf.PingPong(Time.unscaledTime, 0.5f));

            // PingPong(t, 0.1) times 10 sweeps 0..1 and back every 0.2 s. The bar alternates five
            // times a second between a red with green 0.25 and the stored barrier colour.
            if (_blinkBarrierBar)
            {
                var blink = Color.red;
                blink.g = 0.25f;
                _barrier.color = Color.Lerp(blink, _baseBarrirerBarColor, 10 * Mathf.PingPong(Time.unscaledTime, 0.1f));
            }

            if (mainEffect != null)
            {
                // The bar turns red once the effect has been used and stays yellow while it
                // charges.
                statusProgressBar.color = mainEffect.isUsed ? red : yellow;

                // Redraws only while charging and only when progress actually moves, so an
                // unchanged value costs no text update.
                if (!mainEffect.isUsed && !Mathf.Approximately(_lastEffectProgress, mainEffect.progress))
                {
                    _lastEffectProgress = mainEffect.progress;

                    SetStatusProgressValue(mainEffect.progress);
                    _stringBuilder.Length = 0;
                    // Plasma bolts show a charge count rather than a percent: progress 0.7 / 0.33
                    // truncates to 2 and 1.0 gives 3. Other effects show 0.456 as 45 with a
                    // smaller percent sign. Either text replaces the percent written by
                    // SetStatusProgressValue just above.
                    if (mainEffect.type == EffectType.PlasmaBolts)
                        _stringBuilder.ConcatFormat("{0}<space=1.4em><color=#0000>.", (int)(mainEffect.progress / 0.33f));
                    else
                        _stringBuilder.Concat((int)(mainEffect.progress * 100)).Append("<size=25>%");

                    progressText.SetText(_stringBuilder);
                    progressTextShadow.alpha = 1;

                    // A progress change means the effect is charging again, so the used latch is
                    // cleared for the next use.
                    wasMainEffectUsed = false;
                }

                // Runs once, on the first frame the effect reports isUsed. It fills the bar, shows
                // the effect's banner and hides the percentage.
                if (!wasMainEffectUsed && mainEffect.isUsed)
                {
                    SetStatusProgressValue(1);
                    wasMainEffectUsed = true;

                    SetCarStatusText(mainEffect);
                    progressTextShadow.alpha = 0;
                }
            }
            
            // Every arrow is zeroed first. Only arrows matched to a living damager are given alpha
            // below.
            for (int i = 0; i < damageDirs.Length; ++i)
            {
                var color = damageDirs[i].color;
                color.a = 0;
                damageDirs[i].color = color;
            }

            if (CarScript.Player != null)
            {
                var infos = CarScript.Player.damageable.damagerInfos;
                // Damager entry i drives arrow i. Entries beyond the number of arrows are ignored.
                for (int i = 0; i < Mathf.Min(infos.Count, damageDirs.Length); ++i)
                {
                    var tr = damageDirs[i].transform;

                    // Vector2.Angle is unsigned (0..180), so it is signed by dir.x and negated. A
                    // direction of (1,0) gives -90°, turning the arrow clockwise to the right.
                    tr.eulerAngles = new Vector3(0, 0, -Vector2.Angle(Vector2.up, infos[i].dir) * Mathf.Sign(infos[i].dir.x));

                    var color = damageDirs[i].color;
                    color.a = infos[i].recentDamage;

                    var info = CarScript.GetByViewId(infos[i].damagerViewId);

                    // When the damager's car can't be found, the arrow keeps the zero alpha from
                    // the reset above.
                    if (info == null)
                        continue;

                    if (info.damageable.isAlive == false)
                    {
                        color.a = 0;
                    }
                    else
                    {
                        float magn = (CarScript.Player.transform.position - info.transform.position).magnitude;

                        // attackin from behind or getting further away from player that attacked player's back ...
                        float dot = Vector3.Dot(CarScript.Player.transform.forward, (info.transform.position - CarScript.Player.transform.position).normalized);
                        // A positive dot means the damager is ahead of the player. Within 15 units
                        // ahead, alpha is scaled by 1 - dot, so one dead ahead is nearly hidden.
                        // Between 15 and 30 units it recovers to full: dot 0.8 at 20 units gives
                        // 0.2 + 0.8 × 0.333 ≈ 0.47. Elsewhere within 10 units it is scaled by magn
                        // / 10 - 0.1, so 5 units gives 0.4 and 1 unit gives 0.
                        if (dot > 0 && magn < 30)
                            color.a *= Mathf.Lerp(1 - dot, 1, Mathf.Clamp01(magn / 15 - 1));
                        else if (magn < 10)
                            color.a *= Mathf.Clamp01(magn / 10 - 0.1f);

                        // Written only for living damagers; every other arrow keeps the zero alpha
                        // set at the top of Update.
                        damageDirs[i].color = color;
                    }
                }
            }
        }

        /// <summary>
        /// Update no longer runs once the HUD is disabled, so raycasting on both canvases is
        /// switched back on instead of being left at its last per-frame state.
        /// </summary>
        private void OnDisable()
        {
            if (_graphicRaycasterPopups != null)
            {
                _graphicRaycasterPopups.enabled = true;
            }
            
            if (_graphicRaycaster != null)
            {
                _graphicRaycaster.enabled = true;
            }
        }

        /// <summary>
        /// The null checks skip any field that was never assigned before the component is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (_graphicRaycasterPopups != null)
            {
                _graphicRaycaster.enabled = _graphicRaycasterPopups.enabled = true;
            }

            if (_scoreboardStateHolder != null)
            {
                _scoreboardStateHolder.OnUpdateState -= ScoreboardStateHolderOnOnUpdateState;
            }

            if (_carsModule != null)
            {
                _carsModule.OnCarChanged.Unsubscribe(ScoreboardStateHolderOnOnUpdateState);
            }

            if (_radialHealthBar != null)
            {
                // Leaves the radial health bar white.
                _radialHealthBar.SetColor(Color.white);
            }

            CarScript.PlayerCarLoaded -= OnPlayerCarLoaded;
            CarScript.CarDeath -= OnCarDeath;
            CarScript.CarReset -= OnCarReset;
            CarScript.CarReset -= ScoreboardStateHolderOnOnUpdateState;

            HealthBar.CleanUpPool();
        }

        /// <summary>
        /// Resets each team slot to the no-icon sprite, a hidden respawn timer and a zero count.
        /// The loop stops at the shortest array named in its condition; the non-short-circuit &amp;
        /// evaluates every comparison on each pass.
        /// </summary>
        public void ClearHud(bool clearEffects = true)
        {
            for (var i = 0; i < _playerTeamIcons.Length & i < _enemyTeamIcons.Length & i < _playerTeamOnRespawn.Length & i < _playerTeamOnRespawn.Length & i < _playerTeamCubes.Length & i < _enemyTeamCubes.Length; i++)
            {
                _playerTeamIcons[i].sprite = _spritesDatabase.GetSprite("hud_car_noicon");
                _enemyTeamIcons[i].sprite = _spritesDatabase.GetSprite("hud_car_noicon");

                _playerTeamOnRespawn[i].gameObject.SetActiveFast(false);
                _enemyTeamOnRespawn[i].gameObject.SetActiveFast(false);

                _playerTeamCubes[i].text = "0";
                _enemyTeamCubes[i].text = "0";

                // The kill feed and, in GrabPoints, the timer are cleared inside the loop, so when
                // there are no slots they stay as they are.
                _killFeed.ClearFeed();

                if (GameModePicker.GameMode == GameMode.GrabPoints)
                {
                    _timer.SetText(string.Empty);
                }
            }

            // The stored ids survive the reset, so an active HUD immediately repopulates its slots
            // from them.
            if (this.gameObject.activeSelf)
            {
                SetTeamPanels(_playerTeamIds, _playerTeamIcons, _playerTeamCubes, _playerTeamOnRespawn);
                SetTeamPanels(_enemyTeamIds, _enemyTeamIcons, _enemyTeamCubes, _enemyTeamOnRespawn);
            }

            // With clearEffects false, the non-main effect icons stay. The main effect's status
            // bar is never touched here.
            if (clearEffects)
                RemoveAllEffects();

            HideAFKWarning();
        }

        public void UpdateAllRespawnTimers()
        {
            UpdateTeamRespawnTimers(_enemyTeamIds, _enemyTeamOnRespawn);
            UpdateTeamRespawnTimers(_playerTeamIds, _playerTeamOnRespawn);
        }

        /// <summary>
        /// Shows slot i's timer while that unit's car is dead. The loop returns at the first id
        /// missing from the scoreboard, leaving later slots unchanged, while a missing car only
        /// skips its own slot.
        /// </summary>
        private void UpdateTeamRespawnTimers(List<int> ids, CountdownTimer[] spawnTimers)
        {
            for (int i = 0; i < Mathf.Min(ids.Count, spawnTimers.Length); i++)
            {
                var player = _scoreboardStateHolder.State.Players.FirstOrDefault(p => p.UnitId == ids[i]);
                if (player == null) return;

                var carScript = CarScript.GetByUnitId(player.UnitId);
                if (carScript == null)
                    continue;
                spawnTimers[i].gameObject.SetActiveFast(!carScript.damageable.isAlive);
            }
        }

        private void ScoreboardStateHolderOnOnUpdateState(string obj)
        {
            ScoreboardStateHolderOnOnUpdateState();
        }

        /// <summary>
        /// The "Input" preference selects the controls: 0 shows the buttons and 1 the joystick. Any
        /// other value, or enable false, hides both. The inactivity line is always hidden.
        /// </summary>
        public void SetupMovementButtons(bool enable)
        {
            var input = PlayerPrefs.GetInt("Input", 0);

            _movementButtons.SetActive(enable && input == 0);
            _movementJoystick.SetActive(enable && input == 1);

            _inactivityLine.SetActive(false);
        }

        private void ScoreboardStateHolderOnOnUpdateState()
        {
            // The barrel count is set before the null check, so it updates even before a player
            // list exists.
            SetPlayerBarrels(_scoreboardStateHolder.GetScore(PhotonNetwork.player.ID));

            if (_scoreboardStateHolder.State == null || _scoreboardStateHolder.State.Players == null) return;

            foreach (var playerState in _scoreboardStateHolder.State.Players)
            {
                if (playerState.Team == Team.None)
                    continue;

                // A unit joins the player side if it shares the local player's team, or if the
                // player list is still empty. In that second case the first teamed unit seen seeds
                // the player side.
                if (CarScript.PlayerTeam == playerState.Team || (_playerTeamIds.Count == 0))
                {
                    if (!_playerTeamIds.Contains(playerState.UnitId))
                    {
                        _playerTeamIds.Add(playerState.UnitId);
                    }

                    // Removes the unit from the other side in case it switched teams. Stepping i
                    // back after RemoveAt keeps the scan from skipping the next entry, and
                    // duplicates are removed too.
                    for (int i = 0; i < _enemyTeamIds.Count; i++)
                    {
                        if (_enemyTeamIds[i] == playerState.UnitId)
                        {
                            _enemyTeamIds.RemoveAt(i);
                            i--;
                        }
                    }
                }
                else
                {
                    if (!_enemyTeamIds.Contains(playerState.UnitId))
                    {
                        _enemyTeamIds.Add(playerState.UnitId);
                    }

                    for (int i = 0; i < _playerTeamIds.Count; i++)
                    {
                        if (_playerTeamIds[i] == playerState.UnitId)
                        {
                            _playerTeamIds.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            // Drops ids of units no longer present in the scoreboard state.
            for (int i = 0; i < _playerTeamIds.Count; i++)
            {
                if (!_scoreboardStateHolder.State.Players.Any(x => x.UnitId == _playerTeamIds[i]))
                {
                    _playerTeamIds.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < _enemyTeamIds.Count; i++)
            {
                if (!_scoreboardStateHolder.State.Players.Any(x => x.UnitId == _enemyTeamIds[i]))
                {
                    _enemyTeamIds.RemoveAt(i);
                    i--;
                }
            }

            // Each side is expected to have at most three ids and more is only logged.
            // SetTeamPanels fills no more slots than there are respawn timers.
            if (_playerTeamIds.Count > 3)
            {
                Debug.LogError("_playerTeamIds.Count > 3");
            }

            if (_enemyTeamIds.Count > 3)
            {
                Debug.LogError("_enemyTeamIds.Count > 3");
            }

            // The id lists stay current even while inactive; only the panel refresh is skipped.
            if (this.gameObject != null && this.gameObject.activeSelf)
            {
                SetTeamPanels(_playerTeamIds, _playerTeamIcons, _playerTeamCubes, _playerTeamOnRespawn);
                SetTeamPanels(_enemyTeamIds, _enemyTeamIcons, _enemyTeamCubes, _enemyTeamOnRespawn);
            }
        }

        /// <summary>
        /// Does nothing outside match modes. Otherwise it finds both cars by view id and their
        /// definitions by item id to pick the "killfeed_" + Icon sprites. The first argument tells
        /// the feed whether the killer is on the local player's team.
        /// </summary>
        public void OnKill(int damagerViewId, int targetViewId)
        {
            if (GameModePicker.GameMode == GameMode.None || GameModePicker.GameMode == GameMode.DebugScene)
            {
                return;
            }

            CarScript sourceCar = CarScript.GetByViewId(damagerViewId);
            var sourceCarDef = _definitionsContainer.Defs.CarDefDict[sourceCar._upgradeDef.ItemId];
            CarScript targetCar = CarScript.GetByViewId(targetViewId);
            var targetCarDef = _definitionsContainer.Defs.CarDefDict[targetCar._upgradeDef.ItemId];
            _killFeed.OnKill
                (
                    sourceCar.Team == CarScript.Player.Team,
                    _spritesDatabase.GetSprite("killfeed_" + sourceCarDef.Icon),
                    _spritesDatabase.GetSprite("killfeed_" + targetCarDef.Icon)
                );
        }

        public void SetPlayerBarrels(int counter)
        {
            _barrelCounterText.text = counter.ToStringFast();
        }

        /// <summary>
        /// Starts one coroutine per slot on _updateProvider, up to the smaller of the id count and
        /// the timer count. setPanelsRoutine keeps only the last handle, and slots past ids.Count
        /// are left untouched.
        /// </summary>
        private void SetTeamPanels(List<int> ids, Image[] icons, TextMeshProUGUI[] cubeTexts, CountdownTimer[] spawnTimers)
        {
            for (int i = 0; i < Mathf.Min(ids.Count, spawnTimers.Length); i++)
            {
                setPanelsRoutine = _updateProvider.StartCoroutine(SetItemInTeamPanel(ids[i], icons[i], cubeTexts[i],
                    spawnTimers[i]));
            }
        }

        /// <summary>
        /// Waits a frame before every check, so a slot changes no sooner than the next frame. While
        /// the unit is listed but has no car, its timer shows and waits indefinitely. If the unit
        /// drops out of the scoreboard, the routine ends without touching the slot.
        /// </summary>
        private IEnumerator SetItemInTeamPanel(int unitId, Image icon, TextMeshProUGUI cubeText, CountdownTimer spawnTimer)
        {
            ScoreboardPlayerState state;
            CarScript carScript;
            while (true)
            { 
                yield return null;
                state = _scoreboardStateHolder.State.Players.FirstOrDefault(p => p.UnitId == unitId);
                if (state == null) yield break;
                carScript = CarScript.GetByUnitId(state.UnitId);
                if (carScript == null)
                {
                    spawnTimer.WaitForever = true;
                    spawnTimer.gameObject.SetActiveFast(true);
                }
                else
                {
                    break;
                }
            }

            // The timer waits indefinitely only when the car is dead and out of lives. A dead car
            // with lives left shows an ordinary countdown.
            spawnTimer.WaitForever = !carScript.damageable.isAlive && carScript.Lives <= 0;
            spawnTimer.gameObject.SetActiveFast(!carScript.damageable.isAlive);

            var carUpgradeDef = carScript._upgradeDef;
            var carDef = _definitionsContainer.Defs.CarDefDict[carUpgradeDef.ItemId];

            // A living car shows "hud_" plus its definition's icon; a dead one shows the
            // placeholder.
            icon.sprite = carScript.damageable.isAlive ? 
                _spritesDatabase.GetSprite("hud_" + carDef.Icon) : 
                _spritesDatabase.GetSprite("hud_car_noicon");

            // Team deathmatch counts kills; other modes count items held.
            if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
            {
                cubeText.text = state.Kills.ToStringFast();
            }
            else
            {
                cubeText.text = state.Items.Count.ToStringFast();
            }
        }

        /// <summary>
        /// Any team other than the local player's, including None, updates the enemy side. Hiding
        /// the skirmish panel here ends the waiting state shown by SetSkirmishPlayers.
        /// </summary>
        public void SetPoints(Team team, int points)
        {
            _barrelCounter.SetActive(GameModePicker.GameMode == GameMode.GrabPoints);
            _skirmishPanel.SetActive(false);

            var playerTeam = CarScript.PlayerTeam;
            if (team == playerTeam)
            {
                _playerTeam.SetPoints(points);
                _playerScore = points;
            }
            else
            {
                _enemyTeam.SetPoints(points);
                _enemyScore = points;
            }
        }

        public void SetSkirmishPlayers()
        {
            _barrelCounter.SetActive(false);
            _grabPointsPanel.SetActive(true);
            _skirmishPanel.SetActive(true);
            _skirmishDescription.SetText(_localizationData.Get("WaitingForPlayers"));
        }

        /// <summary>
        /// Write-only. While respawning, the controls are invisible and ignore input.
        /// </summary>
        public bool Respawning
        {
            set
            {
                _controlsGroup.alpha = value ? 0f : 1f;
                _controlsGroup.interactable = !value;
            }
        }

        /// <summary>
        /// The value is a 0..1 fraction. The width offset lerps from -parentWidth at 0 to 0 at 1,
        /// so a 200-wide parent at 0.25 gets sizeDelta.x = -150 relative to its anchors.
        /// </summary>
        private float Health
        {
            get { return _healthValue; }
            set
            {
                _healthValue = value;
                var size = _healthBar.rectTransform.sizeDelta;
                float parentWidth = _healthBar.transform.parent.GetComponent<RectTransform>().rect.width;
                size.x = Mathf.Lerp(-parentWidth, 0, _healthValue);
                _healthBar.rectTransform.sizeDelta = size;
            }
        }

        /// <summary>
        /// Same width mapping as Health. The value is stored before the null check, so it is still
        /// tracked without an image. At 0 the bar is fully transparent rather than zero-width.
        /// </summary>
        private float Barrier
        {
            get { return _barrierValue; }
            set
            {
                _barrierValue = value;
                if (_barrier == null)
                    return;

                var size = _barrier.rectTransform.sizeDelta;
                float parentWidth = _barrier.transform.parent.GetComponent<RectTransform>().rect.width;
                var c = _barrier.color;
                c.a = Mathf.Approximately(_barrierValue, 0)?0:1;
                _barrier.color = c;
                size.x = Mathf.Lerp(-parentWidth, 0, _barrierValue);
                _barrier.rectTransform.sizeDelta = size;
            }
        }

        /// <summary>
        /// Returns early when the value is unchanged; since _maxHealthPoints starts at 0, a first
        /// call with 0 does nothing. For 175 the remainder is 25 and count is 4, so the spacing is
        /// a quarter of the width times 0.5. For 150, count is 3 and the spacing is 0. A count
        /// above _bars.Length just enables every bar.
        /// </summary>
        private void SetMaxHealth(int health)
        {
            if (_maxHealthPoints == health) return;

            _stringBuilder.Length = 0;
            _stringBuilder.ConcatFormat("/ {0}", health);

            if (_maxHealth != null)
            {
                _maxHealth.SetText(_stringBuilder);
            }

            _maxHealthPoints = health;

            var remainder = health % _healthPerBar;
            var count = 0;
            if (remainder == 0)
            {
                count = health / _healthPerBar;
                _barsLayout.spacing = 0;
            }
            else
            {
                count = health / _healthPerBar + 1;
                var rect = _barsLayout.transform.GetComponent<RectTransform>().rect;
                var percent = 1 - ((float)remainder / _healthPerBar);
                _barsLayout.spacing = (rect.width / count) * percent;
            }

            for (int i = 0; i < _bars.Length; i++)
                _bars[i].SetActive(i < count);
        }

        /// <summary>
        /// Writes the integer hit points into the text. It returns early only when the value equals
        /// _lastHealthValue.
        /// </summary>
        private void SetCurrentHealth(int health)
        {
            if (health == _lastHealthValue)
                return;

            _stringBuilder.Length = 0;
            _stringBuilder.Append(health);

            if (_currentHealth != null)
            {
                _currentHealth.SetText(_stringBuilder);
            }
        }

        /// <summary>
        /// Zero clears the timer text. Any other value is formatted through StringCache.FormatTime
        /// with the localization data.
        /// </summary>
        public void SetTime(int seconds)
        {
            if (seconds == 0)
            { 
                _stringBuilder.Length = 0;
                _stringBuilder.Append(string.Empty);
                _timer.SetText(_stringBuilder);
            }
            else
            {
                _timer.SetText(StringCache.FormatTime(TimeSpan.FromSeconds(seconds), _localizationData));
            }
        }

        public void ShowAFKWarning()
        {
            if (!_inactivityLine.activeSelf)
                _inactivityLine.SetActive(true);
        }
        public void HideAFKWarning()
        {
            if (_inactivityLine.activeSelf)
                _inactivityLine.SetActive(false);
        }

        /// <summary>
        /// Passes the previous tween in and keeps the returned one, so successive messages go
        /// through the same handle.
        /// </summary>
        public void SetStatusText(string text)
        {
            _statusLineTween = HUDMessage.ChangeWithTween(_statusLineTween, _statusLine, text);
        }

        /// <summary>
        /// Hides the HUD and the message overlay, then opens match statistics as a dialog.
        /// </summary>
        public void ShowStats()
        {
            _gui.Hide<HUD>();
            _gui.Hide<HUDMessage>();
            _gui.Show<MatchStatisticScreen>(GuiScreenType.Dialog);
        }

        public void GotoMainMenu()
        {
            BackButtonHandler.ExitToMenuDialog();
        }

        public void ResetCar()
        {
            CarScript.ResetVehicle();
        }

        /// <summary>
        /// A main effect replaces mainEffect without touching the icons. It resets both latches,
        /// sets the icon, shows the bar at the current progress and clears the banner text.
        /// </summary>
        public void AddEffect(Effect e)
        {
            if (e.isMain)
            {
                mainEffect = e;
                wasMainEffectDone = false;
                wasMainEffectUsed = false;

                SetCarStatusIcon(e);
                ShowCarStatusProgress();
                SetStatusProgressValue(e.progress);
                SetCarStatusText(string.Empty, yellow, false);

                // Plasma bolts use the segmented bar pair in place of the continuous bar.
                if (e.type == EffectType.PlasmaBolts)
                {
                    statusProgressBar.enabled = false;
                    segmentedStatusProgressBar.enabled = true;
                    segmentedStatusProgressBarReady.enabled = true;
                }
                else
                {
                    statusProgressBar.enabled = true;
                    segmentedStatusProgressBar.enabled = false;
                    segmentedStatusProgressBarReady.enabled = false;
                }
            }
            else
            {
                // Non-main effects take the first inactive pooled icon. A newly created icon is
                // added to the pool so it can be reused after removal.
                EffectIcon eicon = null;

                for (int i = 0; i < effectsPool.Count; ++i)
                {
                    if (!effectsPool[i].gameObject.activeSelf)
                    {
                        eicon = effectsPool[i];
                        break;
                    }
                }

                if (eicon == null)
                {
                    eicon = Instantiate(_effectIconPrefab);
                    eicon.transform.SetParent(_effectIconPrefab.transform.parent);
                    eicon.transform.localScale = Vector3.one;
                    eicon.transform.localPosition = Vector3.zero;
                    effectsPool.Add(eicon);
                }

                eicon.gameObject.SetActive(true);
                eicon.SetEffect(e);
                effectIcons.Add(eicon);
            }
        }
        /// <summary>
        /// Finds the icon by effect reference; main effects never get one, so for them only the
        /// status-bar branch acts. A finished main effect fades the bar out, while one removed
        /// early hides it at once.
        /// </summary>
        public void RemoveEffect(Effect e)
        {
            EffectIcon icon = effectIcons.FirstOrDefault(i => i.effect == e);

            if (icon != null)
            {
                effectIcons.Remove(icon);
                icon.gameObject.SetActive(false);
            }
            
            if (e.isMain)
            {
                HideCarStatusProgress(e.isDone);
                mainEffect = null;
            }
        }

        /// <summary>
        /// Icons are deactivated but stay in effectsPool for reuse. The main effect is untouched.
        /// </summary>
        public void RemoveAllEffects()
        {
            foreach (var icon in effectIcons)
            {
                icon.gameObject.SetActive(false);
            }

            effectIcons.Clear();
        }

        /// <summary>
        /// The ready overlay fills in thirds: v 0.5 gives (int)1.51 = 1, or 0.333, and v 0.99 gives
        /// 3, or 0.999.
        /// </summary>
        public void SetStatusProgressValue(float v)
        {
            statusProgressBar.fillAmount = v;
            segmentedStatusProgressBar.fillAmount = v;
            segmentedStatusProgressBarReady.fillAmount = 0.333f * (int)(v / 0.33f);

            _stringBuilder.Length = 0;
            _stringBuilder.Concat((int)(v * 100)).Append("<size=25>%");
            progressText.SetText(_stringBuilder);
        }

        /// <summary>
        /// Picks the banner shown when the main effect is used. Slow, Fire and types not listed,
        /// such as PlasmaBolts, leave the text as it was.
        /// </summary>
        private void SetCarStatusText(Effect e)
        {
            switch (e.type)
            {
                case EffectType.FastStart:
                    SetCarStatusText("TURBO!!!", red, true);
                    break;

                case EffectType.Slow:
                case EffectType.Fire:
                    break;

                case EffectType.PickUpExtraDamage:
                case EffectType.ExtraDamage:
                    SetCarStatusText("DAMAGE BOOST!", red, true);
                    break;

                case EffectType.ExtraRamDamage:
                    SetCarStatusText("RAM BOOST!", red, true);
                    break;

                case EffectType.Shield:
                    SetCarStatusText("SHIELDS UP!", Color.blue, true);
                    break;
            }
        }

        /// <summary>
        /// Slow, Fire and types not listed keep whichever icon was shown before.
        /// </summary>
        private void SetCarStatusIcon(Effect e)
        {
            switch (e.type)
            {
                case EffectType.FastStart:
                    mainEffectIcon.sprite = _spritesDatabase.GetSprite("ability_Sedan");
                    break;

                case EffectType.Slow:
                case EffectType.Fire:
                    break;

                case EffectType.PickUpExtraDamage:
                case EffectType.ExtraDamage:
                    mainEffectIcon.sprite = _spritesDatabase.GetSprite("ability_RollsRoyce");
                    break;

                case EffectType.ExtraRamDamage:
                    mainEffectIcon.sprite = _spritesDatabase.GetSprite("ability_ramdamage");
                    break;

                case EffectType.Shield:
                    mainEffectIcon.sprite = _spritesDatabase.GetSprite("ability_Armored");
                    break;

                case EffectType.PlasmaBolts:
                    mainEffectIcon.sprite = _spritesDatabase.GetSprite("ability_plasmaBolts");
                    break;

                case EffectType.Invincibility:
                    mainEffectIcon.sprite = _spritesDatabase.GetSprite("invincibility_icon");
                    break;
            }
        }

        /// <summary>
        /// An identical text, colour and blink combination returns immediately. Non-empty text
        /// starts a one-second highlight and fade routine on _updateProvider.
        /// </summary>
        public void SetCarStatusText(string text, Color color, bool blink)
        {
            if (carStatusText.text == text && color == statusTextColor && blink == blinkStatusText) return;

            carStatusText.text = text;
            carStatusText.color = color;
            statusTextColor = color;
            blinkStatusText = blink;

            carStatusTextShadow.SetActive(!string.IsNullOrEmpty(text));
            if (!string.IsNullOrEmpty(text))
            {
                HideCarStatusTextAnimated(blink);
            }
        }

        public void HideCarStatusTextAnimated(bool blink)
        {
            _updateProvider.StartCoroutine(HideCarStatusTextAnimatedRoutine(blink));
        }

        /// <summary>
        /// Uses unscaled time throughout. For one second, a blinking banner swings between white
        /// and its colour eight times a second at alpha 0.75. The colour is then restored and the
        /// shadow fades at 4 alpha per second, about a quarter second from full.
        /// </summary>
        IEnumerator HideCarStatusTextAnimatedRoutine(bool blink)
        {
            var time = 1f;
            while (time > 0)
            {
                if (blink)
                {
                    Color c = Color.Lerp(Color.white, statusTextColor, 16 * Mathf.PingPong(Time.unscaledTime, 1 / 16f));
                    c.a = 0.75f;

                    carStatusText.color = c;
                }

                time -= Time.unscaledDeltaTime;

                yield return null;
            }

            carStatusText.color = statusTextColor;

            while (carStatusTextShadow.alpha > 0)
            {
                carStatusTextShadow.alpha -= 4 * Time.unscaledDeltaTime;

                yield return null;
            }
        }


        /// <summary>
        /// Asks StopCoroutine to stop any fade stored in _hideRoutine, then shows the bar at full
        /// alpha.
        /// </summary>
        public void ShowCarStatusProgress()
        {
            if (_hideRoutine != null)
                StopCoroutine(_hideRoutine);

            statusProgressBarBG.alpha = 1;
        }

        /// <summary>
        /// The animated hide fades about a quarter second from full and clears _hideRoutine when it
        /// reaches zero. The instant hide sets alpha to 0 directly.
        /// </summary>
        public void HideCarStatusProgress(bool animated)
        {
            if (animated)
                _hideRoutine = _updateProvider.StartCoroutine(HideCarStatusProgressAnimatedRoutine());
            else
                statusProgressBarBG.alpha = 0;
        }
        IEnumerator HideCarStatusProgressAnimatedRoutine()
        {
            while (statusProgressBarBG.alpha > 0)
            {
                statusProgressBarBG.alpha -= 4 * Time.unscaledDeltaTime;

                yield return null;
            }

            _hideRoutine = null;
        }

        /// <summary>
        /// Enabling leaves the pulsing to Update each frame. Disabling restores the colour captured
        /// in Awake.
        /// </summary>
        public void BlinkBarrierBar(bool blinkBarrier)
        {
            _blinkBarrierBar = blinkBarrier;

            if (!blinkBarrier)
            {
                _barrier.color = _baseBarrirerBarColor;
            }
        }

        /// <summary>
        /// Below 9 the background is hidden and at 10 or more it is solid. At exactly 9 it pulses
        /// on scaled time, so time 0.3 gives alpha 0.3, and the full cycle takes two seconds.
        /// </summary>
        private void UpdateScoreBackground(Image image, int score)
        {
            var color = image.color;

            if (score < 9)
            {
                image.color = new Color(color.r, color.g, color.b, 0);
            }
            else if (score == 9)
            {
                var alpha = Mathf.PingPong(Time.time, 1f);
                image.color = new Color(color.r, color.g, color.b, alpha);
            }
            else
            {
                image.color = new Color(color.r, color.g, color.b, 1f);
            }
        }

        private bool _blinkBarrierBar;

        /// <summary>
        /// Health and Barrier are fractions and are resized only on change. Max and current hit
        /// points pass through their own change checks, and hit points are truncated, so 42.9 shows
        /// 42.
        /// </summary>
        private void UpdateHealthBar()
        {
            if (CarScript.Player == null)
            {
                return;
            }

            //only set when changed
            if (!Mathf.Approximately(Health, CarScript.Player.Health))
            {
                Health = CarScript.Player.Health;
            }

            if (!Mathf.Approximately(Barrier, CarScript.Player.Barrier))
            {
                Barrier = CarScript.Player.Barrier;
            }

            SetMaxHealth(CarScript.Player.MaxHealth);

            SetCurrentHealth((int)CarScript.Player.damageable.hitpoints);
        }

        /// <summary>
        /// Car resets also rebuild the rosters through a second subscription made in Awake.
        /// </summary>
        private void OnCarReset(CarScript car)
        {
            UpdateAllRespawnTimers();
        }

        /// <summary>
        /// Turns a death into a kill-feed entry using the killer's id and the dead car's view id.
        /// </summary>
        private void OnCarDeath(int killerId, CarScript car)
        {
            OnKill(killerId, car.photonView.viewID);
        }

        /// <summary>
        /// Shows a full bar when the player's car loads. The next UpdateHealthBar corrects it if
        /// the car's Health differs.
        /// </summary>
        private void OnPlayerCarLoaded()
        {
            Health = 1;
        }
    }
}
