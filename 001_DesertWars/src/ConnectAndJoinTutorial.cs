/*
 * Connects the first tutorial mission to Photon and gives the player a one-player room.
 * Dependencies are injected in Awake. Start turns off lobby auto-join and sets a random user id,
 * Update calls ConnectToMaster once, and OnConnectedToMaster sets the player's nickname and tries
 * a random one-player room. If that join fails, a new one-player room is created. A failed connect
 * offers Reconnect. A dropped connection, or a pause while offline before the tutorial mission is
 * finished, offers a reload of Desert_Cosmodrome.
 */
using UnityEngine;

using ExitGames.Client.Photon;              // for PUN's additional types on top of .Net

using Photon;
using DraviBex.UI;
using UnityDI;

using DesertWars;
using DraviBex.SharedLogic.Modules;
using DraviBex.Localization;



/// <summary>
/// Used in the 1st tutorial mission due to few peculiarities compared to ConnectAndJoinWithRules.
/// </summary>
public class ConnectAndJoinTutorial: PunBehaviour
{
	/// <summary>
	/// Filled by BuildUp in Awake; _playerIdentity and _tutorialModule are read without null
	/// checks, so injection must succeed.
	/// </summary>
	[Dependency]
    DesertWarsConfig _config;
    [Dependency]
    CarsModule _carsModule;
	[Dependency]
	LocalizationData _localizationData;
	[Dependency]
	PlayerIdentity _playerIdentity;
    [Dependency]
    TutorialModule _tutorialModule;
    /// <summary>
    /// A setting (per scene) that will try to connect on Start().
    /// </summary>
    public bool AutoConnect=true;

	/// <summary>
	/// Cleared on the first attempt, so Update calls ConnectToMaster at most once per instance.
	/// </summary>
	private bool ConnectInUpdate = true;                        // PUN's Internal use (to prevent several connection attempts at once).

    public bool started = false;

    private void Awake()
    {
        UnityDI.ContainerHolder.Container.BuildUp(this);
    }
    // the following methods are implemented to give you some context. re-implement them as needed.

	public virtual void Start() {
        PhotonNetwork.autoJoinLobby = false;

        // The seed is the frame count, so the id depends on how many frames ran before Start.
        UnityEngine.Random.seed = Time.frameCount;

		// The int overload excludes int.MaxValue, so any other int can become the user id.
		var randomId = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();

		PhotonNetwork.AuthValues = new AuthenticationValues(randomId);
    }


    /// <summary>
    /// Called by Unity on every frame.
    /// </summary>
    public virtual void Update()
	{
		if (ConnectInUpdate && AutoConnect && !PhotonNetwork.connected) {
			Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");
			
			ConnectInUpdate = false;
            // Uses the "tutorial" game version, so only clients sending that same version share
            // matchmaking.
            PhotonNetwork.ConnectToMaster(PingServers.PhotonServerDescription.Uri, PingServers.PhotonServerDescription.Port, "DesertWars", "tutorial");
		}
	}
	
	
	public override void OnConnectedToMaster() {
		Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
		// The nickname is set before joining, so it is already present when the room is entered.
		PhotonNetwork.player.NickName =  _playerIdentity.PlayerName;
		// Expecting 1 max player restricts the random join to single-player rooms.
		PhotonNetwork.JoinRandomRoom(null, 1);
	}


	public virtual void OnPhotonRandomJoinFailed() {
		Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);");
        // One slot keeps the tutorial room private; the server names it.
        var roomOptions = new RoomOptions() { MaxPlayers = 1 };
        PhotonNetwork.CreateRoom(null, roomOptions, null);
	}


	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		var message = new GenericMessageBoxDef();
		message.Icon = "message_box_important";
		message.Caption = _localizationData.Get("ConnectionLost");
		message.Description =
			string.Format(_localizationData.Get("CheckConnection"), cause);
		message.ButtonALabel = _localizationData.Get("common_ok");
		message.ButtonAAction = ()=>
		{
			// Reconnect returns to the master server, and OnConnectedToMaster then joins again.
			PhotonNetwork.Reconnect();
		};
		GenericMessageBoxScreen.Show(message);

		DesertWars.GameStatistics.OnUnableToConnect(cause.ToString());
    }

	void OnApplicationPause(bool paused){

		// Runs on both pause and resume and does not disconnect; the box appears only while
		// offline and before the tutorial mission is finished.
		if( !PhotonNetwork.connected 
		   && !_tutorialModule.TutorialMissionFinished)
		{
			var message = new GenericMessageBoxDef();
			message.Icon = "message_box_important";
			message.Caption = _localizationData.Get("ConnectionLost");
			message.Description =
				string.Format(_localizationData.Get("CheckConnection"), "");
			message.ButtonALabel = _localizationData.Get("common_ok");
			message.ButtonAAction = () =>
			{
				LevelInitializer levelInitializer = ContainerHolder.Container.Resolve<LevelInitializer>();
				levelInitializer.ReloadLevel("Desert_Cosmodrome");
			};
			GenericMessageBoxScreen.Show(message);
		}
	}

    public override void OnJoinedRoom() {
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room. From here on, your game would be running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
        if (!started)
        {
            // Only ever set to true here.
            started = true;
        }
    }


    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);

        var message = new GenericMessageBoxDef();
        message.Icon = "message_box_important";
        message.Caption = _localizationData.Get("ConnectionLost");
        message.Description =
            string.Format(_localizationData.Get("CheckConnection"), cause);
        message.ButtonALabel = _localizationData.Get("common_ok");
        message.ButtonAAction = () =>
        {
            LevelInitializer levelInitializer = ContainerHolder.Container.Resolve<LevelInitializer>();
            // A lost connection reloads the level rather than reconnecting in place.
            levelInitializer.ReloadLevel("Desert_Cosmodrome");
        };
        GenericMessageBoxScreen.Show(message);

        GameStatistics.OnDisconneect(cause.ToString());
    }



}
