/*
 * Runs the match statistics screen: it builds three rows for each team from a prefab, fills them
 * from the scoreboard state, and handles the menu, continue and skirmish buttons and a countdown
 * to match start. Awake injects dependencies, subscribes to scoreboard and car-change events and
 * creates the rows; OnDestroy removes those subscriptions and button listeners. UpdateView runs on
 * enable, on each scoreboard update and on each car change. StartWaitingForOpponents sets a
 * deadline that Update renders once per second and that GoToSkirmish passes to the HUD warm-up
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DesertWars;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using DraviBex.Utils;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class MatchStatisticScreen : Photon.PunBehaviour
    {
        /// <summary>
        /// Rows per team; UpdateTeamView reads playerStates at indexes 0 to 2, so each state array
        /// needs at least three entries.
        /// </summary>
        private const int MaxPlayersPerTeam = 3;
        private StringBuilder _stringBuilder = new StringBuilder();

        [Dependency] private Gui _gui;
        [Dependency] private ScoreboardStateHolder _scoreboardStateHolder;
        [Dependency] private CarsModule _carsModule;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private TutorialModule _tutorialModule;
        [Dependency] private UpdateProvider _updateProvider;
        [Dependency] private SharedTime _sharedTime;
        [SerializeField] private MatchPlayerStatistic _playerStatsPrefab;
        [SerializeField] private MatchStatisticTeam _redTeam;
        [SerializeField] private MatchStatisticTeam _greenTeam;
        [SerializeField] private Button _continueButton;
        [SerializeField] private Button _menuButton;
        [SerializeField] private Button _skirmishButton;
        [SerializeField] private TMPro.TextMeshProUGUI _bigText;
        private bool _matchFinished;
        /// <summary>
        /// Until StartWaitingForOpponents runs this is default(DateTime), so the remaining time is
        /// negative and Update shows the post-countdown text.
        /// </summary>
        private DateTime _endOfWaitingOpponentsTimestamp;
        /// <summary>
        /// Last wall-clock second that Update rendered, so the text is rebuilt only when the second
        /// changes.
        /// </summary>
        private int _seconds;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            // The template is deactivated so it does not show itself; clones copy that inactive
            // state, which is why InitTeam activates each one.
            _playerStatsPrefab.gameObject.SetActive(false);
            _scoreboardStateHolder.OnUpdateState += UpdateView;
            _carsModule.OnCarChanged.Subscribe(UpdateView);
            // Green holds the local player's team and red holds the enemies, matching the colours
            // Init gives each row.
            InitTeam(_greenTeam, true);
            InitTeam(_redTeam, false);
            if (_menuButton != null)
                _menuButton.onClick.AddListener(GotoMainMenu);
            if (_continueButton != null)
            {
                _continueButton.gameObject.SetActive(false);
                _continueButton.onClick.AddListener(GoBack);
            }
            // Skirmish is offered only while the match has not started.
            _skirmishButton.gameObject.SetActive(!GameModePicker.instance.GameModeObject.MatchStarted);
            _skirmishButton.onClick.AddListener(GoToSkirmish);
        }

        private void GoToSkirmish()
        {
            CarScript.Player.OnSkirmishStarted();
            _gui.Hide(gameObject);
            var hud = _gui.Show<HUD>(GuiScreenType.Overlay);
            hud.SetStatusText(_localizationData.Get("skirmish"));
            var message = _gui.Show<HUDMessage>(GuiScreenType.Overlay);
            // The warm-up timer gets the seconds left until the deadline, cast to int; for
            // example, 12.7 seconds left gives 12.
            message.StartWarmingTimer((int) (_endOfWaitingOpponentsTimestamp - _sharedTime.Now).TotalSeconds);
            GameModePicker.instance.GameModeObject.OnPlayerRespawn();
            // After entering skirmish the player can continue back to it, but cannot start it
            // again.
            _continueButton.gameObject.SetActive(true);
            _skirmishButton.gameObject.SetActive(false);
        }

        private void InitTeam(MatchStatisticTeam team, bool isPlayerTeam)
        {
            for (var i = 0; i < MaxPlayersPerTeam; i++)
            {
                // Each clone is appended to team.Members, which UpdateView indexes 0 to 2;
                // SetParent with false keeps the prefab's local layout.
                var instantiate = Instantiate(_playerStatsPrefab);
                team.Members.Add(instantiate);
                instantiate.Init(isPlayerTeam);
                instantiate.transform.SetParent(team.Container, false);
                instantiate.gameObject.SetActive(true);
            }
        }

        private void OnDestroy()
        {
            _scoreboardStateHolder.OnUpdateState -= UpdateView;
            _carsModule.OnCarChanged.Unsubscribe(UpdateView);
            if (_menuButton != null)
                _menuButton.onClick.RemoveAllListeners();
            if (_continueButton != null)
                _continueButton.onClick.RemoveAllListeners();
            _skirmishButton.onClick.RemoveAllListeners();
        }

        private void OnEnable()
        {
            // Refreshes the rows, then shows the menu button only after the tutorial and toggles
            // continue and skirmish by the skirmish flag.
            UpdateView();
            if (_menuButton != null)
                _menuButton.gameObject.SetActiveFast(_tutorialModule.TutorialCompleted);
            if (_continueButton != null)
                _continueButton.SetActive(!GameModePicker.instance.GameModeObject.InSkirmish);
            if (_skirmishButton != null)
                _skirmishButton.gameObject.SetActive(GameModePicker.instance.GameModeObject.InSkirmish);
        }

        /// <summary>
        /// Adapter for OnCarChanged, whose car id argument is ignored.
        /// </summary>
        private void UpdateView(string carId)
        {
            UpdateView();
        }

        private void UpdateView()
        {
            if (_scoreboardStateHolder.State == null)
            {
                // With no scoreboard state yet, every row waits and the first green row previews
                // the local player's car.
                for (var i = 0; i < MaxPlayersPerTeam; i++)
                {
                    _greenTeam.Members[i].Waiting();
                    _redTeam.Members[i].Waiting();
                }
                _greenTeam.Members[0].ShowPlayer();
                return;
            }

            UpdateTeamView(_greenTeam, _scoreboardStateHolder.PlayerTeamStates);
            UpdateTeamView(_redTeam, _scoreboardStateHolder.EnemyTeamStates);
        }

        private void UpdateTeamView(MatchStatisticTeam team, ScoreboardPlayerState[] playerStates)
        {
            for (var index = 0; index < MaxPlayersPerTeam; index++)
            {
                var playerState = playerStates[index];
                // A null slot means no player there yet, so that row shows the waiting
                // placeholder.
                if (playerState != null)
                {
                    team.Members[index].ShowPlayer(playerStates[index]);
                }
                else
                {
                    team.Members[index].Waiting();
                }
            }
        }

        public void GoBack()
        {
            var hud = _gui.Show<HUD>(GuiScreenType.Overlay);
            var message = _gui.Show<HUDMessage>(GuiScreenType.Overlay);
            // A living car also clears the HUD's Respawning flag before the screen hides.
            if (CarScript.Player.damageable.isAlive)
            {
                hud.Respawning = false;
                _gui.Hide(gameObject);
            }
            else
            {
                _gui.Hide(gameObject);
            }
        }
            

        private void GotoMainMenu()
        {
            // Leaves immediately when _matchFinished is set; otherwise it asks for confirmation
            // through the exit dialog.
            if (_matchFinished)
                BackButtonHandler.ExitToMainMenuNow();
            else
                BackButtonHandler.ExitToMenuDialog();
        }

        public void StartWaitingForOpponents( int amount)
        {
            // The deadline is measured on the shared clock; for example, an amount of 30 ends the
            // wait 30 seconds after this call.
            _endOfWaitingOpponentsTimestamp = _sharedTime.Now + TimeSpan.FromSeconds(amount);
        }

        private void Update()
        {
            if (_seconds != _sharedTime.Now.Second)
            {
                var time = _endOfWaitingOpponentsTimestamp - _sharedTime.Now;
                // While the deadline is ahead, this shows the localized "TimeUntilMatch" label and
                // the formatted remaining time.
                if (time.TotalSeconds >= 0)
                {
                    _stringBuilder.Length = 0;
                    _stringBuilder.Append(_localizationData.Get("TimeUntilMatch"));
                    _stringBuilder.Append(_localizationData.Get(": "));
                    _stringBuilder.Append(time.FormatTime(_localizationData));
                    _bigText.SetText(_stringBuilder);
                    // With under two seconds left the skirmish button is hidden, so it cannot be
                    // pressed as the match begins.
                    if (time.TotalSeconds < 2)
                        _skirmishButton.gameObject.SetActive(false);
                }
                else
                {
                    _stringBuilder.Length = 0;
                    _stringBuilder.Append(_localizationData.Get(" "));
                    _bigText.SetText(_stringBuilder);
                }

                _seconds = _sharedTime.Now.Second;
            }
        }
    }

    /// <summary>
    /// Inspector-configured team block: Container parents the row objects, and InitTeam fills
    /// Members.
    /// </summary>
    [Serializable]
    public class MatchStatisticTeam
    {
        public Transform Container;
        public List<MatchPlayerStatistic> Members;
        public enum MatchTeam
        {
            Observer,
            Player,
            Enemy
        }
    }
}
