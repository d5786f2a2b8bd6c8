/*
 * Connects the scene to a Photon master server once and places the client in a one-player room.
 * Start turns off automatic lobby joining and sets a random Photon user id. Update then calls
 * ConnectToMaster a single time. OnConnectedToMaster tries a random one-player room, and if that
 * join fails a new one-player room is created. Dependencies are injected in Awake so the
 * localization data is ready before any failure handler builds its message box. A failed connect
 * offers a reconnect, while a dropped connection or an app pause offers a reload of the
 * Desert_Cosmodrome level.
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
/// Used when the current scene is THE scene used to edit it.
/// </summary>
public class ConnectAndJoinDebugScene: PunBehaviour
{
	/// <summary>
	/// Filled by ContainerHolder.Container.BuildUp in Awake; of the three, only _localizationData
	/// is read here, to build message box texts.
	/// </summary>
	[Dependency]
	DesertWarsConfig _config;
	[Dependency]
	CarsModule _carsModule;
	[Dependency]
	LocalizationData _localizationData;
    private void Awake()
    {
        // Runs in Awake so that every [Dependency] field is set before Start, Update or any Photon
        // callback reads it.
        ContainerHolder.Container.BuildUp(this);
    }
    /// <summary>
    /// A setting (per scene) that will try to connect on Start().
    /// </summary>
    public bool AutoConnect = true;

	/// <summary>
	/// Cleared on the first connect attempt and never set again, so Update starts at most one
	/// ConnectToMaster per instance; later retries go through the message box buttons.
	/// </summary>
	private bool ConnectInUpdate = true;                        // PUN's Internal use (to prevent several connection attempts at once).

    public bool started = false;

    // the following methods are implemented to give you some context. re-implement them as needed.

	public virtual void Start() {
        // With lobby auto-join off, the client stays on the master server after connecting, and
        // OnConnectedToMaster issues the room join itself.
        PhotonNetwork.autoJoinLobby = false;

        // Seeds Unity's shared generator with the frame count, so the id below depends on how many
        // frames ran before Start.
        UnityEngine.Random.seed = Time.frameCount;

		// Range with int arguments excludes the upper bound, so the id is any int from
		// int.MinValue to int.MaxValue - 1, written as a decimal string.
		var randomId = Random.Range(int.MinValue, int.MaxValue).ToString();

		// The user id must be set before Update calls ConnectToMaster, because Photon reads it
		// when authenticating.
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
            // Address and port come from PingServers; "DesertWars" is the app id and "tutorial"
            // the game version, and Photon only matches clients that share both.
            PhotonNetwork.ConnectToMaster(PingServers.PhotonServerDescription.Uri, PingServers.PhotonServerDescription.Port, "DesertWars", "tutorial");
			
		}
	}
	
	
	public override void OnConnectedToMaster() {
		Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
        // With no property filter and 1 as the expected max players, only rooms created for a
        // single player can match.
        PhotonNetwork.JoinRandomRoom(null, 1);
    }


    public virtual void OnPhotonRandomJoinFailed() {

        Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);");

        // A null name lets the server generate one; one slot keeps every other client out.
        var roomOptions = new RoomOptions() { MaxPlayers = 1 };
        PhotonNetwork.CreateRoom(null, roomOptions, null);
    }


	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
        var message = new GenericMessageBoxDef();
        message.Icon = "message_box_important";
        message.Caption = _localizationData.Get("ConnectionLost");
        message.Description =
            string.Format(_localizationData.Get("CheckConnection"),cause);
        message.ButtonALabel = _localizationData.Get("common_ok");
        message.ButtonAAction = ()=>
        {
            // Reconnect returns the client to the master server, where OnConnectedToMaster repeats
            // the room join.
            PhotonNetwork.Reconnect();
        };
            GenericMessageBoxScreen.Show(message);

        DesertWars.GameStatistics.OnUnableToConnect(cause.ToString());
    }

    void OnApplicationPause(bool paused){
        // Acts only on pausing (paused true) and never in the Windows editor; resuming does
        // nothing.
        if (paused && Application.platform != RuntimePlatform.WindowsEditor) {
            PhotonNetwork.Disconnect();
            var message = new GenericMessageBoxDef();
            message.Icon = "message_box_important";
            message.Caption = _localizationData.Get("ConnectionLost");
            message.Description =
                string.Format(_localizationData.Get("CheckConnection"), "");
            message.ButtonALabel = _localizationData.Get("common_ok");
            message.ButtonAAction = () =>
            {
                // LevelInitializer is resolved when the button is pressed, not when the pause
                // happens.
                LevelInitializer levelInitializer = ContainerHolder.Container.Resolve<LevelInitializer>();
                levelInitializer.ReloadLevel("Desert_Cosmodrome");
            };
            GenericMessageBoxScreen.Show(message);
        }
    }

    public override void OnJoinedRoom() {
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room. From here on, your game would be running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
        // started only goes from false to true; nothing in this class resets it.
        if (!started)
        {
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
                // Unlike OnFailedToConnectToPhoton, the button here reloads the level instead of
                // calling Reconnect.
                levelInitializer.ReloadLevel("Desert_Cosmodrome");
            };
            GenericMessageBoxScreen.Show(message);

        GameStatistics.OnDisconneect(cause.ToString());
    }

}
