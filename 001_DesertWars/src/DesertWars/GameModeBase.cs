/*
 * Drives the client side of a match for one game mode. OnServerMessage sends server messages from
 * PhotonServerInterface to virtual State* handlers, which subclasses override, and these move the
 * match through skirmish, prepare-to-start, started and finished. Those handlers set the
 * PreparingToStart, InSkirmish, MatchStarted and MatchEnded flags, which gate movement, pickups,
 * score display and the inactivity check in Update. Dependencies are injected in Awake before any
 * GUI is touched, and the subscriptions made in SafeStart are removed in OnDestroy and OnDisable.
 * A finished match runs MatchEndSequence, which slows time, plays the result screen, destroys
 * every car and returns to the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DarkTonic.MasterAudio;
using DesertWars.Protobuff;
using ExitGames.Client.Photon;
using DraviBex.ConfigClasses;
using DraviBex.LocalData;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.SharedLogicClient.Statistics;
using DraviBex.SharedLogicClient.Statistics.EventData;
using DraviBex.UI;
using DraviBex.Utils;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using Random = UnityEngine.Random;
using Level = DraviBex.UI.Level;

namespace DesertWars
{
    /// <summary>
    /// Subclasses supply Mode, which OnServerMessage and OnScoreboardStateUpdatedInt compare with
    /// GameModePicker.GameMode so that only the component for the selected mode reacts to shared
    /// events.
    /// </summary>
    public abstract class GameModeBase : InitableMonoBehaviour
    {
        private const int WarmingDuration = 30;
        [SerializeField] protected string _pickablePrefabName = "pickable_barrel";
        [SerializeField] protected string _pickableHealPrefabName = "pickable_heal";
        [SerializeField] protected string _pickableDamagePrefabName = "pickable_damage";
        [SerializeField] protected string _pickableGodmodePrefabName = "pickable_godmode";
        [SerializeField] protected string _pickableBarrierPrefabName = "pickable_barrier";
        [SerializeField] public Transform overviewCameraPosition;
        [SerializeField] protected Widget3dSpawner _hudPositionIndicator;
        [SerializeField] protected CubeSpawnPoint[] _cubeSpawnPoints;

        [Dependency] protected TutorialModule _tutorialModule;
        [Dependency] protected BattleResultsCollector _battleResultsCollector;
        [Dependency] protected Gui _gui;
        [Dependency] protected SpawnPoints _spawnPoints;
        [Dependency] protected ScoreboardStateHolder _scoreboardStateHolder;
        [Dependency] protected PhotonServerInterface _photonServerInterface;
        [Dependency] protected LocalizationData _localizationData;
        [Dependency] protected MusicController _musicController;
        [Dependency] private DesertWarsConfig _config;
        [Dependency] protected CarsModule _carsModule;
        [Dependency] protected StatisticsTracker _statisticsTracker;
        [Dependency] private DesertWarsPurchaser _purchaser;
        [Dependency] protected ExperienceModule _expModule;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private GameStatisticsModule _gameStatisticsModule;

        /// <summary>
        /// Maps each configured cube spawn point to whether it is free. SafeStart fills it with
        /// true for every point, and SetSpawnAvailability updates it by index, including when a
        /// pickup reports its index through PickupItem.PickedUp.
        /// </summary>
        protected Dictionary<CubeSpawnPoint, bool> _spawnPointAvailability = new Dictionary<CubeSpawnPoint, bool>();
        /// <summary>
        /// WaitAndRemoveBigText reuses this one cached WaitForSeconds for every second it waits, so
        /// no new yield object is allocated per iteration.
        /// </summary>
        protected WaitForSeconds OneSecond = new WaitForSeconds(1);

        protected string MatchGuid = String.Empty;

        [Dependency] protected SharedTime _sharedTime;

        protected HUDMessage _hudMessage;

        protected  HUD _hud;
        protected RespawnScreen _startingMatchScreen;

        /// <summary>
        /// Number of bot cars, counted from CarScript.PlayersList when the prepare-to-start message
        /// arrives.
        /// </summary>
        protected int BotCount;

        public DateTime MatchStartTime;

        /// <summary>
        /// A target of zero makes GetTeamScore report the raw scoreboard score instead of a
        /// percentage.
        /// </summary>
        protected int _targetScoreAlpha;
        protected int _targetScoreBeta;
        public bool PreparingToStart;
        public bool MatchStarted;
        public bool MatchEnded;
        public bool InSkirmish;

        #region Properties
        public abstract bool IsDropItemsAllowed { get; }

        public virtual bool IsResetDisabled { get; protected set; }

        public abstract GameMode Mode { get; }

        public abstract void OnPlayerDeath();

        public abstract void OnPlayerRespawn();

        /// <summary>
        /// Set in StateInitPlayer; until then OnApplicationPause ignores both pause and resume.
        /// </summary>
        bool IsPlayerInitialized;

        public int MatchTotalSeconds
        {
            // Whole seconds since StartMatch was handled, truncated toward zero. Before that,
            // MatchStartTime is the default DateTime, and OnLeaveBattle reports -1 instead while
            // MatchStarted is false.
            get { return (int)((DateTime.UtcNow - MatchStartTime).TotalSeconds); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both delegates start as empty lambdas, so StateCountdownStart and StateFinishMatch can
        /// invoke them without a null check even when nothing has subscribed.
        /// </summary>
        public System.Action OnCountdownStart = () => { };
        public System.Action GameEnded = () => { };

        public void SetSpawnAvailability(int id, bool available)
        {
            if (_cubeSpawnPoints.Length < id)
            {
                throw new Exception("ID is out of range (" + id + " out of " + _cubeSpawnPoints.Length + ")");
            }

            // Indexes the array by position, then uses the spawn point object as the dictionary
            // key; the indexer assignment adds the key if it is missing.
            _spawnPointAvailability[_cubeSpawnPoints[id]] = available;
        }

        private void Awake()
        {
            // Injection must run first, because every [Dependency] field, including _gui used
            // below, stays null until BuildUp fills it.
            ContainerHolder.Container.BuildUp(this);

            // The HUD and message overlay are fetched here and reset to blank values (no big text,
            // zero time, zero points for both teams). The HUD is then hidden until
            // StatePrepareToStart shows it again.
            _hud = _gui.Show<HUD>(GuiScreenType.Overlay, false);
            _hudMessage = _gui.Show<HUDMessage>(GuiScreenType.Overlay, false);
            _hudMessage.SetBigText(String.Empty, 0);
            _hud.SetTime(0);
            _hudMessage.SetCountdownTick(String.Empty);
            _hud.ClearHud(true);
            _hud.SetPoints(Team.Alpha, 0);
            _hud.SetPoints(Team.Beta, 0);

            _gui.Hide(_hud.gameObject);
        }

        public bool IsSkirmishEnabled()
        {
            // Returns false, so IsMovingAllowed and StateInitPlayer never take their
            // skirmish-enabled early paths, and StateSkirmish always enters its block.
            return false;
        }

        public virtual bool IsSpawnPickupsAllowed()
        {
            return MatchStarted;
        }

        public virtual bool IsMovingAllowed()
        {
            // Because IsSkirmishEnabled returns false, movement is allowed once the match has
            // started or during skirmish warmup. It is blocked during prepare-to-start and before
            // the first skirmish message.
            if (IsSkirmishEnabled()) return !PreparingToStart;
            return MatchStarted || InSkirmish;
        }

        protected int AvailablePlayers
        {
            get { return _scoreboardStateHolder.PlayersCount;
            }
        }

        protected override void SafeStart()
        {
            base.SafeStart();

            // Handlers are attached here, after injection has populated the event sources.
            // OnDestroy detaches the scoreboard and server handlers, and OnDisable detaches the
            // pickup handler.
            _scoreboardStateHolder.OnUpdateState += OnScoreboardStateUpdatedInt;
            _photonServerInterface.OnServerMessage += OnServerMessage;
            PickupItem.PickedUp += OnPickedUp;
            // Each spawn point starts as available. Dictionary.Add throws if the array holds the
            // same point twice or if this loop runs again for the same component.
            for (int i = 0; i < _cubeSpawnPoints.Length; i++)
            {
                _spawnPointAvailability.Add(_cubeSpawnPoints[i], true);
            }
            if (Application.isEditor)
            {
                // BotStatistics is added only when running inside the Unity editor.
                gameObject.AddComponent<BotStatistics>();
            }
        }

        private void OnPickedUp(int obj)
        {
            // A picked-up item passes its spawn point index, which marks that point free again.
            SetSpawnAvailability(obj, true);
        }

        void OnScoreboardStateUpdatedInt()
        {
            // All mode components receive scoreboard updates, so only the component whose Mode
            // matches the selected game mode forwards them.
            if (GameModePicker.GameMode != Mode)
            {
                return;
            }

            OnScoreboardStateUpdated();
        }

        protected virtual void OnScoreboardStateUpdated()
        {
        }

        protected virtual void OnServerMessage(DesertWarsServerMessage message)
        {
            // Ignored unless this component's mode is the selected one.
            if (GameModePicker.GameMode != Mode)
            {
                return;
            }

            // Exactly one handler runs per message. The fields are tested in this order and the
            // first non-null one wins, so a message carrying several fields reaches only the
            // earliest in the chain.
            if (null != message.InitPlayer)
            {
                StateInitPlayer(message.InitPlayer);
            }
            else if (null != message.SpawnPlayer)
            {
                StateSpawnPlayer(message.SpawnPlayer);
            }
            else if (null != message.Skirmish)
            {
                StateSkirmish(message.Skirmish);
            }
            else if (null != message.PrepareToStart)
            {
                StatePrepareToStart(message.PrepareToStart);
            }
            else if (null != message.StartMatch)
            {
                StateStartMatch(message.StartMatch);
            }
            else if (null != message.CountdownStart)
            {
                StateCountdownStart(message.CountdownStart);
            }
            else if (null != message.CountdownCancel)
            {
                StateCountdownCancel(message.CountdownCancel);
            }
            else if (null != message.CountdownTick)
            {
                StateCountdownTick(message.CountdownTick);
            }
            else if (null != message.SuddenDeath)
            {
                StateSuddenDeath(message.SuddenDeath);
            }
            else if (null != message.FinishMatch)
            {
                StateFinishMatch(message.FinishMatch);
            }
            else if (null != message.ShowStats)
            {
                StateShowStats(message.ShowStats);
            }
            else if (null != message.Cleanup)
            {
                StateCleanup(message.Cleanup);
            }
            else if (null != message.SpawnPickable)
            {
                StateSpawnPickable(message.SpawnPickable);
            }
            else if (null != message.ScoreboardState)
            {
                StateScoreboardState(message.ScoreboardState);
            }
            else if (null != message.BeforeStartCountodountStarted)
            {
                StateBeforeStartCountdownStarted(message.BeforeStartCountodountStarted);
            }
            else if (null != message.Rejoin)
            {
                // A rejoin is answered directly, without a State handler: the client sends
                // SyncClientState with the interface's NextSerialNumber as LastSerialNumber.
                DesertWarsClientMessage m = new DesertWarsClientMessage();
                m.SyncClientState =
                                new SyncClientState
                                {
                                    LastSerialNumber = _photonServerInterface.NextSerialNumber
                                };
                PhotonServerInterface.SendMessageToServer(m);
            }
            else if (null != message.TeamDeathmatchInitialize)
            {
            }
            else if (null != message.GrabPointsInitialize)
            {
            }
            else if (null != message.WaveSpawned)
            {
            }
            else
            {
                // The initialize and wave messages above are accepted and ignored; a message with
                // none of the known fields set throws.
                throw new NotImplementedException();
            }
        }

        protected virtual void StateInitPlayer(InitPlayer initPlayer)
        {
            // With IsSkirmishEnabled returning false, execution always continues past this check.
            if (IsSkirmishEnabled()) return;

            // From here on, OnApplicationPause reacts to the app being paused or resumed.
            IsPlayerInitialized = true;

            // The respawn screen is shown here only when MatchesWon is non-zero.
            if (_expModule.MatchesWon != 0)
            {
                _startingMatchScreen = _gui.Show<RespawnScreen>();
            }
        }

        protected virtual void StateSpawnPlayer(SpawnPlayer spawnPlayer)
        {
        }

        protected virtual void StateSkirmish(Skirmish skirmish)
        {
            // Only the master client changes whether the room is open, and only when a room
            // exists; StatePrepareToStart closes it again.
            if (PhotonNetwork.isMasterClient && PhotonNetwork.room != null)
                PhotonNetwork.room.IsOpen = true; //Reopen room when going back to menu

            // InSkirmish lets IsMovingAllowed permit driving during warmup.
            InSkirmish = true;
            _hud.SetStatusText(string.Empty);

            if (!IsSkirmishEnabled())
            {
                // The waiting-for-opponents screen appears at most once per component, because
                // didSetupStartingMatchScreen is set here and never cleared in this class. It also
                // appears only when the server sends a positive warmup duration.
                if (!didSetupStartingMatchScreen && skirmish.WarmupDuration > 0)
                {
                    MatchStatisticScreen matchStatistic = _gui.Show<MatchStatisticScreen>();
                    matchStatistic.StartWaitingForOpponents(skirmish.WarmupDuration);
                    didSetupStartingMatchScreen = true;
                }
            }
            // StateSkirmish reports a new battle to the results collector with true, and
            // StateStartMatch reports one with false.
            _battleResultsCollector.OnNewBattleStarted(true);
        }

        bool didSetupStartingMatchScreen;
        TestPlugins.DesertWars.Protobuff.CountdownTick lastTick;
        protected virtual void StatePrepareToStart(PrepareToStart prepareToStart)
        {
            _musicController.PlayRandomBattleMusic();
            if (PhotonNetwork.isMasterClient && PhotonNetwork.room != null)
                PhotonNetwork.room.IsOpen = false; //Close room for everyone


            // Out of skirmish and not yet started, IsMovingAllowed returns false until StartMatch
            // arrives.
            InSkirmish = false;
            // Bots are counted at this moment; cars that join later are not included in BotCount.
            BotCount = CarScript.PlayersList.Count(c => c.IsBot);
            _gui.Hide<LoadingScreen>(false);
            _gui.Hide<MatchStatisticScreen>(false);
            // Shows the HUD that Awake hid and stores the returned instances. The respawn screen
            // is put into its prepare-to-start state with the server's StartMatchDelay, and the
            // same delay drives the message countdown.
            _hud = _gui.Show<HUD>(GuiScreenType.Overlay);
            _startingMatchScreen = _gui.Show<RespawnScreen>(GuiScreenType.Overlay);
            _startingMatchScreen.UpdateState(RespawnScreen.RespawnState.StatePrepareToStart, prepareToStart.StartMatchDelay, 0, 0);

            _hudMessage.BeginStartingMatchCountdown(prepareToStart.StartMatchDelay);
            _hud.SetStatusText(_localizationData.Get("Getready"));
            // The player's distance total is reset here and again in StateStartMatch, so distance
            // driven during the prepare phase is discarded.
            CarRestoreScript.TotalDistancePlayer = 0;
            // Each car, bots included, gets its own prepare-to-start hook.
            foreach (var item in CarScript.PlayersList)
            {
                item.OnPrepareToStart();
            }
            PreparingToStart = true;
        }

        protected virtual void StateStartMatch(StartMatch startMatch)
        {
            _battleResultsCollector.OnNewBattleStarted(false);

            // Clears the pre-match UI: zero points for both teams, respawn overlay off, movement
            // buttons on, health bars on, and the big text and countdown emptied.
            _startingMatchScreen.UpdateState(RespawnScreen.RespawnState.MatchStarted, 0, 0, 0);
            _hud.SetPoints(Team.Alpha, 0);
            _hud.SetPoints(Team.Beta, 0);
            _hud.Respawning = false;
            _hud.ClearHud(false);
            _hud._movementButtons.SetActive(true);

            CarScript.Player.EnableHealthbarGroup(true);
            _hudMessage.SetBigText(String.Empty, 0);
            _hudMessage.SetCountdownTick(String.Empty);
            
            // MatchStarted turns on score display in Update, pickup spawning and movement. It also
            // makes MatchTotalSeconds, measured from the MatchStartTime set below, count for
            // OnLeaveBattle.
            MatchStarted = true;
            PreparingToStart = false;

            CarRestoreScript.TotalDistancePlayer = 0;

            MatchStartTime = DateTime.UtcNow;

            // The tutorial step is recorded only until the first battle has been finished.
            if (!_tutorialModule.FirstBattleFinished) GameStatistics.OnTutorialStatStep("Battle_Started");

            var carState = _carsModule.ActiveCarClone;
             // Start analytics: scene name, player level, the player's cars alive, whether any
             // subscription is active, bot count, and totals of started matches and sessions.
             GameStatistics.OnBattleStarted(SceneManagerHelper.ActiveSceneName, _expModule.Level,
                                    CarScript.Player.CarsAlive.Count(),
                                    _purchaser.IsAnySubscriptionActive(),
                                    CarScript.PlayersList.Count(c => c.IsBot),
                                    _gameStatisticsModule.GetStartedMatches(),
                                    _gameStatisticsModule.GetTotalSessions()
                );
            // CarScript is told last, after the flags and the start time are set.
            CarScript.OnMatchStarted();
        }

        protected virtual void StateCountdownStart(CountdownStart countdownStart)
        {
            // Only raises OnCountdownStart; subscribers decide what to display.
            OnCountdownStart();
        }

        protected virtual void StateCountdownCancel(CountdownCancel countdownCancel)
        {
            _hudMessage.SetBigText(String.Empty, 0);
            _hudMessage.SetCountdownTick(String.Empty);
        }

        protected virtual void StateCountdownTick(CountdownTick countdownTick)
        {
            _hudMessage.SetBigText(string.Empty, 0f);
            // Displays one less than the server's time, floored at zero: Time 3 shows "2", and
            // Time 1 and Time 0 both show "0". The second argument tells the view whether the
            // counting team is the local player's team. InvariantCulture keeps the digits
            // independent of the device locale.
            _hudMessage.SetCountdownTick(Mathf.Max(countdownTick.Time - 1, 0).ToString(CultureInfo.InvariantCulture), countdownTick.Team == CarScript.PlayerTeam);
            lastTick = countdownTick;
        }

        protected virtual void StateSpawnPickable(SpawnPickable spawnPickable)
        {
        }

        protected virtual void StateScoreboardState(ScoreboardState scoreboardState)
        {
        }

        protected virtual void StateSuddenDeath(SuddenDeath suddenDeath)
        {
        }

        protected virtual void StateBeforeStartCountdownStarted(BeforeStartCountodountStarted beforeStartCountodountStarted)
        {
            // BeforeStartDelay is divided by 1000 with integer division, so 4500 gives 4 seconds.
            int countdownDurationSeconds = beforeStartCountodountStarted.BeforeStartDelay / 1000;
            if (!_hud)
            {
                return;
            }
            // The warming timer is stopped before starting again, so each message restarts it from
            // the new duration.
            _hudMessage.StopWarmingTimer(false);
            _hudMessage.StartWarmingTimer(countdownDurationSeconds, true);
        }

        protected virtual void StateFinishMatch(FinishMatch finishMatch)
        {
            // Only the topmost visible dialog is closed before the end sequence starts.
            if (_gui.AnyVisibleDialog)
            {
                _gui.Close(_gui.TopDialog.gameObject);
            }

            GameEnded();

            // Victory means the server's Winner equals the local player's Photon team.
            bool victory = finishMatch.Winner == PhotonNetwork.player.GetTeam();
            int matchDuration = PhotonNetwork.player.ID;
            _battleResultsCollector.OnBattleEnd(victory);

            StartCoroutine(MatchEndSequence(victory));
            // MatchEnded stops Update from running the inactivity check while the end sequence
            // plays.
            MatchEnded = true;
        }

        public int GetTeamScore(Team team)
        {
            // When a target is set, the result is a percentage of it: score 20 with target 50
            // gives 20*100/50 = 40, and score 7 with target 30 gives 700/30 = 23 after integer
            // division. A zero target returns the raw score and avoids dividing by zero.
            int teamTargetScore = team == Team.Alpha ? _targetScoreAlpha : _targetScoreBeta;
            if (teamTargetScore == 0)
            {
                return _scoreboardStateHolder.GetTeamScore(team);
            }

            return _scoreboardStateHolder.GetTeamScore(team) * 100 / teamTargetScore;
        }

        protected virtual void StateShowStats(ShowStats showStats)
        {
        }

        protected virtual void StateCleanup(Cleanup cleanup)
        {
        }

        protected string GetPickupPrefabName(PickableType pickupType)
        {
            // Random.Range with int arguments excludes the upper bound, so Random becomes enum
            // value 2 or 3, which then goes through the switch below.
            if (pickupType == PickableType.Random)
                pickupType = (PickableType)Random.Range(2, 4);

            string ret;
            // Each supported type maps to one serialized prefab name; any other value throws
            // NotSupportedException.
            switch (pickupType)
            {
                case PickableType.Health:
                    ret = _pickablePrefabName;
                    break;
                case PickableType.HealHalf:
                    ret = _pickableHealPrefabName;
                    break;
                case PickableType.DamageIncreace:
                    ret = _pickableDamagePrefabName;
                    break;
                case PickableType.Barrier:
                    ret = _pickableBarrierPrefabName;
                    break;
                default:
                    throw new NotSupportedException(pickupType.ToString());
            }
            return ret;
        }

        protected IEnumerator MatchEndSequence(bool victory)
        {
            
            _commandProcessor.SyncAllowed = true;
            
            _gui.Hide<MatchStatisticScreen>(false);
            _startingMatchScreen.Close();
            // The HUD's CanvasGroup fades out while time slows.
            var fadeGroup = _gui.Get<HUD>().GetComponent<CanvasGroup>();
            // Uses unscaled time because Time.deltaTime shrinks with timeScale. timeScale drops by
            // 1.5 per real second, so starting from 1 it reaches 0.25 after about 0.5 s, while HUD
            // alpha drops by 5 per second and is gone after about 0.2 s.
            while (Time.timeScale > 0.25f)
            {
                var currentTimescale = Time.timeScale;
                currentTimescale -= Time.unscaledDeltaTime * 1.5f;
                Time.timeScale = Mathf.Clamp(currentTimescale, 0, 1f);
                fadeGroup.alpha -= Time.unscaledDeltaTime * 5f;
                yield return null;
            }

            Animator animator = null;
            // Plays the Victory or Defeat sound and shows the matching overlay. The loop below
            // polls animator layer 0 each frame until normalizedTime reaches 0.99.
            MasterAudio.PlaySound(!victory ? "Defeat" : "Victory");
            if (victory)
            {
                VictoryScreen screen = _gui.Show<VictoryScreen>(GuiScreenType.Overlay);
                animator = screen.GetComponent<Animator>();
            }
            else
            {
                DefeatScreen screen = _gui.Show<DefeatScreen>(GuiScreenType.Overlay);
                animator = screen.GetComponent<Animator>();
            }
            var state = animator.GetCurrentAnimatorStateInfo(0);
            while (state.normalizedTime < 0.99)
            {
                state = animator.GetCurrentAnimatorStateInfo(0);
                yield return null;
            }
            _gui.Hide<VictoryScreen>(false);
            _gui.Hide<DefeatScreen>(false);

            // timeScale is global and persists across scene loads, so it is set back to 1 before
            // leaving; otherwise the menu would keep running slowed.
            Time.timeScale = 1f;

            // Every car, bots included, is destroyed; GoToResults then disconnects and loads the
            // main menu.
            DestroyAllCars();

            GoToResults();
        }

        void DestroyAllCars()
        {
            // The loop runs over an array copy instead of enumerating PlayersList directly while
            // cars are destroyed.
            var cars = CarScript.PlayersList.ToArray();
            foreach (var item in cars)
            {
                Destroy(item.gameObject);
            }
        }

        protected virtual void OnDestroy()
        {
            // Detaches the handlers attached in SafeStart and wipes the HUD.
            _scoreboardStateHolder.OnUpdateState -= OnScoreboardStateUpdatedInt;
            _photonServerInterface.OnServerMessage -= OnServerMessage;
            _hud.ClearHud(true);
        }


        protected virtual void Update()
        {
            // Nothing runs without a room, a connection and a HUD.
            if (PhotonNetwork.room == null || !PhotonNetwork.connected || _hud == null)
            {
                return;
            }

            if (MatchStarted)
            {
                // GetTeamScore guards against a mode without target scores (grab points, survival).
                _hud.SetPoints(Team.Alpha, GetTeamScore(Team.Alpha));
                _hud.SetPoints(Team.Beta, GetTeamScore(Team.Beta));
            }

            // The inactivity check applies only while a match is running and only for players with
            // at least two wins.
            if (MatchStarted && !MatchEnded && _expModule.MatchesWon >= 2)
            {
                // The AFK warning shows once the InactivityTimer on the player's
                // VehicleStandardInput passes 15, and hides again whenever it is 15 or below.
                if (CarScript.Player.GetComponent<EVP.VehicleStandardInput>().InactivityTimer > 15)
                {
                    _hud.ShowAFKWarning();
                }
                else
                {
                    _hud.HideAFKWarning();
                }

                // Past 20, the client disconnects from Photon and shows a message box. Its button
                // reports the inactivity abandon and returns to the main menu.
                if (CarScript.Player.GetComponent<EVP.VehicleStandardInput>().InactivityTimer > 20)
                {
                    PhotonNetwork.Disconnect();
                    var def = new GenericMessageBoxDef();
                    def.Icon = "message_box_important";
                    def.Caption = _localizationData.Get("ConnectionLost");
                    def.Description = _localizationData.Get("afk_disconnect");
                    def.ButtonALabel = _localizationData.Get("ReturnToMenu");
                    def.ButtonAAction = () =>
                    {
                        OnLeaveBattle("InactivityDisconnect");
                        MenuInitializer menuInitializer = ContainerHolder.Container.Resolve<MenuInitializer>();
                        menuInitializer.GotoMainMenu(false);
                    };
                    GenericMessageBoxScreen.Show(def);
                }
            }
        }

        private void GoToResults()
        {
            // Disconnects before loading the menu; the menu call receives whether MatchesWon is
            // greater than 1.
            PhotonNetwork.Disconnect();
            MenuInitializer menuInitializer = ContainerHolder.Container.Resolve<MenuInitializer>();
            menuInitializer.GotoMainMenu(_expModule.MatchesWon > 1);
        }

        private void OnEnable()
        {
            // The back-button handlers follow the enabled state: they are attached here and
            // detached in OnDisable.
            BackButtonHandler.OnExitToMenu += OnExitToMenu;
            BackButtonHandler.OnExitGame += OnExitGame;
        }

        private void OnDisable()
        {
            BackButtonHandler.OnExitToMenu -= OnExitToMenu;
            BackButtonHandler.OnExitGame -= OnExitGame;
            // The pickup handler attached in SafeStart is detached here.
            PickupItem.PickedUp -= OnPickedUp;
        }

        float _lastPauseTime;

        private void OnApplicationPause(bool paused)
        {
            // Ignored until StateInitPlayer has run.
            if (!IsPlayerInitialized) return;

            if (paused)
            {
                // Pausing counts as leaving the battle for analytics. The pause moment is stored
                // in real time so the resume branch can measure how long the pause lasted.
                OnLeaveBattle("ApplicationLostFocus");
                _lastPauseTime = Time.realtimeSinceStartup;
            }
            else
            {
                // If the connection was lost during the pause, the player can return to the menu,
                // which reports a long-pause abandon. The other choice is to reconnect through the
                // ConnectAndJoinToGrabPoints child, which is handed a client timeout as the
                // disconnect cause.
                if (!PhotonNetwork.connected)
                {
                    // LocalizationData is resolved again from the container here instead of
                    // relying on the injected field.
                    _localizationData = ContainerHolder.Container.Resolve<LocalizationData>();

                    var def = new GenericMessageBoxDef();
                    def.Icon = "message_box_important";
                    def.Caption = _localizationData.Get("ConnectionLost");
                    def.Description = string.Format(_localizationData.Get("LongPauseDisconnect"), string.Empty);
                    def.ButtonALabel = _localizationData.Get("ReturnToMenu");
                    def.ButtonAAction = () =>
                    {
                        OnLeaveBattle("LongApplicationPauseDisconnect");
                        MenuInitializer menuInitializer = ContainerHolder.Container.Resolve<MenuInitializer>();
                        menuInitializer.GotoMainMenu(false);
                    };
                    def.ButtonBLabel = _localizationData.Get("reconnect");
                    def.ButtonBAction = () =>
                    {
                        var joinMultyplayer = GetComponentInChildren<ConnectAndJoinToGrabPoints>();
                        joinMultyplayer.OnConnectionFail(DisconnectCause.DisconnectByClientTimeout);
                    };
                    GenericMessageBoxScreen.Show(def);
                }
                else if (!MatchStarted)
                {
                    // Still connected and before the match: the pre-match waiting timer is
                    // shortened by the pause rounded to whole seconds. For example, a pause at
                    // 100.2 and resume at 107.9 gives 7.7, which rounds to 8.
                    int pauseTime = Mathf.RoundToInt(Time.realtimeSinceStartup - _lastPauseTime);
                    SyncPrematchTimer(pauseTime);
                }
            }
        }

        void SyncPrematchTimer(int pauseTime)
        {
            _startingMatchScreen.DecreaseWaitingTimer(pauseTime);
        }

        void OnExitToMenu()
        {
            if (_gui.AnyVisibleDialog)
            {
                _gui.Close(_gui.TopDialog.gameObject);
            }
            // The result is registered only if the match had started; the player is then
            // disconnected and sent to the menu.
            OnLeaveBattle("ExitToMenu", MatchStarted);
            GoToResults();
        }

        void OnExitGame()
        {
            // Exiting the game only reports the abandon; no navigation happens here.
            OnLeaveBattle("ExitGame");
        }

        // Analytics and statistics code
        public void OnLeaveBattle(string abandonType, bool registerResult = false)
        {
            // -1 marks a battle abandoned before the match started.
            int matchLasting = (MatchStarted) ? MatchTotalSeconds : -1;

            _battleResultsCollector.OnBattleAbandoned(abandonType, matchLasting, registerResult);
        }
        #endregion

        private Coroutine _clearBigTextRoutine;

        protected void ClearBigText(int delay = 3)
        {
            // Stops any earlier pending clear, so only the latest call's delay decides when the
            // big text disappears.
            if (_clearBigTextRoutine != null) StopCoroutine(_clearBigTextRoutine);
            _clearBigTextRoutine = StartCoroutine(WaitAndRemoveBigText(delay));
        }

        IEnumerator WaitAndRemoveBigText(int delay = 3)
        {
            // Waits the given number of one-second steps in scaled time. With delay 0 the loop is
            // skipped and the text is cleared as soon as the coroutine starts.
            for (int i = 0; i < delay; i++)
            {
                yield return OneSecond;
            }
            _hudMessage.SetBigText(String.Empty, 0);
        }
    }
}
