/*
 * Connects to Photon for a match, finds or creates a room whose custom properties match the
 * player, and drives reconnection after a mid-match drop. Start injects dependencies and uses the
 * request queue's player id as the Photon user id. Update makes one ConnectToMaster call and
 * starts ReconnectCr once OnConnectionFail has set _tryToReconnect. OnConnectedToMaster chooses
 * one path: create a room (for a host, a newcomer, or a player not allowed to play with others),
 * join a named room, or join a random room filtered by properties. A created room gets a
 * mode-specific server plugin and match settings, and OnCreatedRoom sends bot presets to the
 * server. PunState records the stage reached, and F2/F3 simulate a lost connection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ExitGames.Client.Photon;              // for PUN's additional types on top of .Net

using Photon;

using DraviBex.SharedLogic.Modules;

using TestPlugins.DesertWars.Protobuff;
using DesertWars;

using UnityDI;

using DraviBex.ServerClientUtils;
using DraviBex.UI;
using DraviBex.Localization;
using ProBuilder2.Common;



public class ConnectAndJoinToGrabPoints: PunBehaviour
{
	/// <summary>
	/// Copied from TeamDeathmatchGameMode.MaxPlayers in Start, whatever the mode, and used as room
	/// capacity, random-join filter and bot preset count.
	/// </summary>
	private int MaxPlayers;
	[Dependency]
	DesertWarsConfig _config;
	[Dependency]
	ExperienceModule _expModule;
    [Dependency]
    CarsModule _carsModule;
	[Dependency]
	LocalizationData _localizationData;
    [Dependency]
    TutorialModule _tutorialModule;
	[Dependency]
	PlayerIdentity _playerIdentity;
    [Dependency]
    RequestQueue _requestQueue;
    [Dependency]
    DraviBex.UI.Gui _gui;
    /// <summary>
    /// IsHost and RoomId pick the branch in OnConnectedToMaster; OnJoinedRoom overwrites RoomId
    /// with the joined room's name, so ReconnectCr rejoins that room.
    /// </summary>
    public bool IsHost = false;
    public string RoomId;
    public bool LongSkirmish = false;
    /// <summary>
    /// NoSkirmish is checked before LongSkirmish in GetSkirmishDuration, so NoSkirmish wins when
    /// both are set.
    /// </summary>
    public bool NoSkirmish = false;
    #region Variables

    /// <summary>
    /// A setting (per scene) that will try to connect on Start().
    /// </summary>
    public bool AutoConnect=true;

    /// <summary>
    /// When AutoConnect is enabled, the game should automatically connect to Photon in the Start() method.
    /// Note: PUN will automatically load into the Master Server and into a Lobby if AutoJoinLobby = true (has a default value of true).
    /// </summary>
    public byte Version=1;

	/// <summary>
	/// Indexed by matches won and clamped to the last entry: 0 wins gives 3, 4 wins gives 7, 6 or
	/// more give 10; used only outside GrabPoints and TeamDeathmatch.
	/// </summary>
	int[] _targetScores  = new int[]{3,5,5,5,7,7,10}; // matches won - number of score
	/// <summary>
	/// Same clamping: 0 wins gives 0, 1 or 2 give 5, 3 or more give 15.
	/// </summary>
	int[] _skirmishDurations=new int[]{ 0, 5, 5, 15};
	/// <summary>
	/// 0 wins gives 135, any higher count gives 225.
	/// </summary>
	int[] _matchDurations = new int[] { 135, 225 };

    /// <summary>
    /// Just a flag to connect only in Update() to prevent multiple connect. PUN already handles this, but once you implement a "Back" button in the menu (and go to offline mode),
    /// you would want to go back online again but messing with this flag is easier.
    /// </summary>
    private bool ConnectInUpdate = true;
    /// <summary>
    /// Created on the first SendBots call and reused for later rooms.
    /// </summary>
    private BotGenerator _botGenerator;

    public State PunState { get; private set; }
	#endregion

	#region Methods

	/// <summary>
	/// Called by Unity on start, after Awake(). Not called on Rejoin.
	/// </summary>
	public virtual void Start()
	{
        // Injection happens in Start, not Awake, so the injected fields are null until Start has
        // run.
        UnityDI.ContainerHolder.Container.BuildUp(this);

		PhotonNetwork.autoJoinLobby = false;

		// A stable player id rather than a random one means a reconnect authenticates as the same
		// Photon user, which a rejoin into the room needs.
		var randomId = _requestQueue.PlayerId.ToString();

		var authents = new AuthenticationValues ();
		authents.UserId = randomId;
		PhotonNetwork.AuthValues = authents;

		MaxPlayers = TeamDeathmatchGameMode.MaxPlayers;
		

    }

    /// <summary>
    /// Performs a real disconnect, waits 3 seconds, then calls OnConnectionFail by hand with
    /// DisconnectByServerLogic.
    /// </summary>
    System.Collections.IEnumerator DisconnectCr()
    {
        PhotonNetwork.Disconnect();
        yield return new WaitForSeconds(3);
        OnConnectionFail(DisconnectCause.DisconnectByServerLogic);

    }

    /// <summary>
    /// Called by Unity on every frame.
    /// </summary>
    public virtual void Update()
	{
        // F2 runs the failure handler without disconnecting. F3 uses GetKey, which is true on
        // every frame the key is held, so each such frame starts another DisconnectCr.
        if (Input.GetKeyDown(KeyCode.F2))
        {
            OnConnectionFail(DisconnectCause.DisconnectByServerLogic);
        }
			if (Input.GetKey(KeyCode.F3))
        {
            StartCoroutine(DisconnectCr());

            
        }

            if (ConnectInUpdate && AutoConnect && !PhotonNetwork.connected) {
			Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");
			
			ConnectInUpdate = false;
            PunState = State.Connecting;
			// The game version joins Version and the scene build index, for example 1 and 3 give
			// "1.3", so only clients in the same scene build are matched.
			PhotonNetwork.ConnectToMaster(PingServers.PhotonServerDescription.Uri, PingServers.PhotonServerDescription.Port, "DesertWars",
                Version+"."+SceneManagerHelper.ActiveSceneBuildIndex);
		}

        // The null check keeps ReconnectCr to a single running copy; the coroutine clears
        // _reconnectCoroutine on its exit paths.
        if(_tryToReconnect && _reconnectCoroutine == null)
        {
            _reconnectCoroutine = StartCoroutine(ReconnectCr());
        }

        

	}

	/// <summary>
	/// Kept across ReconnectCr runs, so a new run reuses an open box instead of showing a second
	/// one.
	/// </summary>
	GenericMessageBoxScreen _disconnectMessageBox;
	System.Collections.IEnumerator ReconnectCr()
	{
		// Unity's bool conversion is false for both null and destroyed objects.
		if(!_disconnectMessageBox)
		{
			var message = new GenericMessageBoxDef();
			message.Icon = "message_box_important";
			message.Caption = _localizationData.Get("ConnectionLost");
			message.Description = _localizationData.Get("reconnect_reconnecting_to_photon");
			message.AutoHide = false;
			_disconnectMessageBox = GenericMessageBoxScreen.Show(message);
		}

		// At most 120 tries at 0.5 s each, about 60 s. _reconnectAttempts is not reset before the
		// later wait loop, so both loops share the 120-step budget.
		while(_reconnectAttempts < ReconnectAttemptsMax && !PhotonNetwork.connectedAndReady)
		{
			_reconnectAttempts ++;
			PhotonNetwork.Reconnect();
			

			yield return new WaitForSeconds(ReconnectPeriod);
		}

		if(PhotonNetwork.connectedAndReady)
		{
			// ReJoinRoom is retried every frame until inRoom; if the connection drops meanwhile,
			// the run ends and Update can start a new one.
			while( !PhotonNetwork.inRoom )
			{
				//или прекращаем, если нет коннекта
				if(!PhotonNetwork.connected)
				{
					_reconnectCoroutine = null;
					yield break;
				}

				// Uses the room name that OnJoinedRoom stored.
				PhotonNetwork.ReJoinRoom(RoomId);
				yield return null;
			}

			CarScript.SyncPlayerStates();

			//может кто то начал игру, пока мы тупили, тогда запускаем обработку ребиртов
			if(PhotonNetwork.isMasterClient ||
                CarScript.Player.IsOwningThisCar)
            {
                CarScript.Player.OnRejoin(false);
            }

			//ждем ответ от 
			while(_reconnectAttempts < ReconnectAttemptsMax && CarScript.Player.WaitingForReconnect)
			{
				//или прекращаем, если нет коннекта
				if(!PhotonNetwork.connected)
				{
					_reconnectAttempts = 0;
					_reconnectCoroutine = null;
					yield break;
				}
				// Continues the shared count: if connecting took 10 tries, at most 110 half-second
				// waits remain for the rejoin answer.
				_reconnectAttempts ++;
				
				yield return new WaitForSeconds(ReconnectPeriod);
			}

			//если нет проблем закрываем окно и убираем ялдыки, если какие-то проблемы то просто бежим.
			if(!CarScript.Player.WaitingForReconnect)
			{
				//если все ок - убираем
				_gui.Hide(_disconnectMessageBox.gameObject, false);
				// Clearing the box reference lets a later drop open a fresh box.
				_disconnectMessageBox = null;
				_reconnectAttempts = 0;
				_tryToReconnect = false;
				_reconnectCoroutine = null;
			}
		}

		//если с ошибкой - 
		if(CarScript.Player.WaitingForReconnect)
		{
			var message = new GenericMessageBoxDef();
			message.Icon = "message_box_important";
			message.Caption = _localizationData.Get("ConnectionLost");
			message.Description = _localizationData.Get("reconnect_failed_to_reconnect");
			message.ButtonALabel = _localizationData.Get("ReturnToMenu");
			message.AutoHide = false;
			message.ButtonAAction = ()=>
			{
				// Leaves through ProcessDisconnect and sets _tryToReconnect false so Update starts
				// no new ReconnectCr.
				ProcessDisconnect();
				_tryToReconnect = false;
				_gui.Close(_disconnectMessageBox.gameObject);
			};
			_disconnectMessageBox = GenericMessageBoxScreen.Show(message);

		}
	}


    
	//custom properties for matchmaking (!!!the only ones available for filtering)
    //keys in name is the same value
	ExitGames.Client.Photon.Hashtable ExpectedCustomRoomProperties
    {
        get
        {
            // Every read builds a new Hashtable, so NewRoomProperties can add keys without
            // changing the join filter.
            var properties = new ExitGames.Client.Photon.Hashtable()
            {
                { "version", _config.PhotonServerVersion },
                { "Noob",  IsNoob ? 1 : 0 },
                { "Integrity",  CanPlayWithOthers ? 1 : 0 },
                { "Tier", Tier },
                { "Level", DesertWars.SceneManagerExtensions.CurrentSceneName },
                { "Mode", GetPhotonPropertiesMode() },
            };
            return properties;
        }
    }

	int GetTargetScore()
	{
		// GrabPoints always targets 7 and TeamDeathmatch returns -1; only other modes use the wins
		// table.
		if(GameModePicker.GameMode == GameMode.GrabPoints)
			return 7;
		else if(GameModePicker.GameMode == GameMode.TeamDeathmatch)
			//по очкам не выигрываем
			return -1;
		
		int index = Mathf.Min(_expModule.MatchesWon, _targetScores.Length - 1);
		
		return _targetScores[index];	
	}

	int GetSkirmishDuration()
	{
		if(NoSkirmish)
		{
			return 0;
		}
		else if(LongSkirmish)
		{
			return (999999);
		}

		int index = Mathf.Min(_expModule.MatchesWon, _skirmishDurations.Length - 1);
		return _skirmishDurations[index];
	}

	int GetMatchDuration()
	{
		int index = Mathf.Min(_expModule.MatchesWon, _matchDurations.Length - 1);
		return _matchDurations[index];
	}

    ExitGames.Client.Photon.Hashtable NewRoomProperties
	{
		get
		{
			// Starts from the same keys used for the random-join filter, so created rooms match
			// joiners who send the same values.
			var newProperties = ExpectedCustomRoomProperties;
			newProperties["TargetScore"] = GetTargetScore();
			newProperties["SkirmishDuration"] = GetSkirmishDuration();
			newProperties["MatchDuration"] = GetMatchDuration();
			return newProperties;
		}
	}

    /// <summary>
    /// These strings are written under "Mode"; any other GameMode value gives "undef".
    /// </summary>
    private string GetPhotonPropertiesMode()
    {
        switch (GameModePicker.GameMode)
        {
            case GameMode.GrabPoints: return "GrabPoints";
            case GameMode.TeamDeathmatch: return "TeamDeathmatch";
            case GameMode.Survival: return "Survival";
            default: return "undef";
        }

    }

void SendBots()
{
    if (_botGenerator == null)
    {
        _botGenerator = new BotGenerator();
    }

    try
    {
        var presets = new List<CarStateList>();
        // One preset per seat besides the creator: MaxPlayers 4 gives 3 presets.
        for (int i = 0; i< MaxPlayers- 1; i++)
        {
                var bots = _botGenerator.GenerateBots(_carsModule.CarsInSquad.Length);
            // Bots are deduplicated by CarId, so a preset can hold fewer cars than the squad
            // length.
            presets.Add(new CarStateList() { CarStates = bots.DistinctBy(x => x.CarId).ToList() });
        }
        
        var message = new DesertWarsClientMessage();
        message.BotPresets = presets;
        PhotonServerInterface.SendMessageToServer(message);
    }
    catch (System.Exception ex)
    {
        // A failure is only logged; the room still exists, but no presets are sent.
        Debug.LogError("Bot generation failed. " + ex);
    }
}


public override void OnCreatedRoom()
{
    PunState = State.RoomCreated;
SendBots();
}

    public override void OnConnectedToMaster()
    {
        // With auto-cleanup off, a leaving player's networked objects stay in the room, which a
        // rejoining player relies on. BackgroundTimeout is in seconds.
        PhotonNetwork.autoCleanUpPlayerObjects = false;
        PhotonNetwork.BackgroundTimeout = 10;
        PunState = State.RoomJoining;
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room.");
        PhotonNetwork.player.NickName = _playerIdentity == null ? "DebugPlayerName" : _playerIdentity.PlayerName;

        // Branch order matters: a host always creates, then a known RoomId is joined directly, and
        // only after that do the newcomer and integrity checks apply.
        if (IsHost)
        {
            Debug.Log("Im a host, proceeding to the room creation");
            OnPhotonRandomJoinFailed();
        }
        else
        if (!string.IsNullOrEmpty(RoomId))
        {
            // A matchmaker joiner enters the room that the match's host made.
            PhotonNetwork.JoinRoom(RoomId);
        }
        else
        if (IsNoob || !CanPlayWithOthers)
        {
            OnPhotonRandomJoinFailed();
        }
        else
        {
            Debug.Log("Calling: PhotonNetwork.JoinRandomRoom();");
            // The property filter and the max player count must both match for a random room to be
            // chosen.
            PhotonNetwork.JoinRandomRoom(ExpectedCustomRoomProperties, (byte)MaxPlayers);
        }

    }

    bool IsNoob {
        get {
            // A missing experience module counts as a newcomer, which sends the player to a room
            // of their own.
            return _expModule == null || _expModule.IsNoob;
        }
    }

    bool CanPlayWithOthers
    {
        get
        {
            // A ping above 200, or a failed APK integrity check, keeps the player out of shared
            // matchmaking.
            return (APKIntegrityChecker.CanPlayWithOthers() && PingServers.CurrentPing <= 200);
        }
    }

    int Tier
    {
        get
        {
            if (_expModule == null)
            {
                return 0;
            }
            Debug.Log("MATCHMAKING TIER: " + _expModule.Tier
                + " Total Car Power: " + _expModule.TotalCurrentCarRating + " (CarPowerMod: " + _expModule.CurrentCarRatingOffset + ")");
            return _expModule.Tier;
        }
    }

    int _matchesWon
    {
        get { 
        // Falls back to 2 when the experience module is missing.
        return _expModule != null ? _expModule.MatchesWon: 2;
        }
    }

    public virtual void OnPhotonRandomJoinFailed(){
		PunState = State.RoomCreating;

       Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(" + RoomId + ", new RoomOptions() {maxPlayers = 4}, null);");
        string[] rules = null;
        string pluginVersion = _config.PhotonPluginVersion;

        // Any other mode leaves rules null, so no plugin is requested.
        if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
            rules = new string[] { "TeamDeathmatchPlugin:" + pluginVersion };
        else
        if (GameModePicker.GameMode == GameMode.GrabPoints)
            rules = new string[] { "GrabPointsPlugin:" + pluginVersion };
        else
        if (GameModePicker.GameMode == GameMode.Survival)
            rules = new string[] { "SurvivalPlugin:" + pluginVersion };

        var roomOptions = new RoomOptions() {               
								             MaxPlayers = (byte)MaxPlayers,
             Plugins =rules ,
                                             CustomRoomPropertiesForLobby = NewRoomProperties.Keys.Select(c=>c.ToString()).ToArray(),
             CustomRoomProperties = NewRoomProperties,
             PlayerTtl = 60000,
             EmptyRoomTtl = 60000
        };
		// A null RoomId lets the server generate the room name.
		PhotonNetwork.CreateRoom(RoomId, roomOptions, null);
    }

	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // While reconnecting, ReconnectCr's own box is the only message shown.
        if(_tryToReconnect)
            return;

        PunState = State.Fail;
		
        var message = new GenericMessageBoxDef();
            message.Icon = "message_box_important";
            message.Caption = _localizationData.Get("ConnectionLost");
            message.Description =
			string.Format(_localizationData.Get("CheckConnection"), cause);
            message.ButtonALabel = _localizationData.Get("ReturnToMenu");
            message.ButtonAAction = () =>
            {
				MenuInitializer menuInitializer = ContainerHolder.Container.Resolve<MenuInitializer>();
				menuInitializer.GotoMainMenu(false);
            };
            GenericMessageBoxScreen.Show(message);

        DesertWars.GameStatistics.OnUnableToConnect(cause.ToString());
    }


	bool _tryToReconnect;
	int _reconnectAttempts;
	/// <summary>
	/// 120 tries at 0.5 s give roughly 60 s, the same span as PlayerTtl.
	/// </summary>
	const int ReconnectAttemptsMax = 120;
	const float ReconnectPeriod = 0.5f;
	Coroutine _reconnectCoroutine;
	public void ProcessDisconnect()
	{
		PunState = State.None;

        //Посылаем его обратно в меню
            
		if(!_tutorialModule.FirstBattleFinished)
		{
			LevelInitializer levelInitializer = ContainerHolder.Container.Resolve<LevelInitializer>();
                levelInitializer.ReloadLevel("Desert_Cosmodrome");
            return;
		}

        MenuInitializer menuInitializer1 = ContainerHolder.Container.Resolve<MenuInitializer>();
        menuInitializer1.GotoMainMenu(false);
		return;
	}

    public override void OnJoinedRoom() {
        this.RoomId = PhotonNetwork.room.Name;
        PunState = State.RoomJoined;
		Debug.Log("OnJoinedRoom(): Match guid: " + PhotonNetwork.room.Name);

        // Sends this player's cars once the room is joined, including after a rejoin.
        CarScript.SendPlayerCars();
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);


        Debug.LogError("OnConnectionFail");

        // With no player car the match had not started, so this counts as a plain connect failure.
        // Clearing the flag first stops OnFailedToConnectToPhoton from returning early.
        if (CarScript.Player == null)
        {
            _tryToReconnect = false;

            OnFailedToConnectToPhoton(cause);
            return;
        }

		// Only the first failure of a reconnect run notifies CarScript.Player; later failures are
		// just reported to GameStatistics.
		if(!_tryToReconnect)
		{
			_tryToReconnect = true;
			CarScript.Player.OnDisconnected();
			PunState = State.Fail;
		}
		
        DesertWars.GameStatistics.OnDisconneect(cause.ToString());
    }


	public enum State{
		None,
		Connecting,
		RoomJoining,
		RoomJoined,
		RoomCreating,
		RoomCreated,
		Fail
	}


    #endregion
}
