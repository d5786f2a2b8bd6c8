// Stand-in for PUN classic's PhotonNetwork, working on this machine alone as PUN's offline mode does: connecting and
// the room calls succeed and call back the scripts on the next frame; Instantiate builds the prefab here; RPCs run
// here (see PhotonView). Raised events go to the game server's stand-in (OnEventRaised), and what that sends back
// (DeliverEvent) reaches OnEventCall on the next frame. With no other client in the room, nobody reads a stream, so
// OnPhotonSerializeView is never called, as PUN does not call it while a client is alone in its room.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	// View ids of actor N are N * MAX_VIEW_IDS + 1 ... + 999; scene objects' are 1 ... 999.
	internal const int MAX_VIEW_IDS = 1000;

	// The local player's actor number in a room: the one who creates a room is its first actor.
	private const int LocalActorNumber = 1;

	// PUN's ErrorCode values and messages of the failures that can happen here.
	private const short NoRandomMatchFound = 32760;
	private const short GameDoesNotExist = 32758;
	private const short GameIdAlreadyExists = 32766;

	private enum ClientState
	{
		Disconnected,
		Connecting,
		// On the master server, or in its lobby: ready to join or create a room.
		Ready,
		Joining,
		Joined
	}

	private static readonly PhotonPlayer LocalPlayer = new PhotonPlayer(-1);
	private static readonly Dictionary<int, PhotonView> Views = new Dictionary<int, PhotonView>();
	private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private static ClientState _state;
	// Counts the operations begun, so that one overtaken by a later one (a disconnect ...) does not complete.
	private static int _operation;
	private static bool _wasConnected;
	private static Room _room;
	// The room the local player left by disconnecting, which it may rejoin for the room's PlayerTtl.
	private static Room _leftRoom;
	private static float _leftAt;
	private static int _lastPlayerSubId;
	private static int _lastSceneSubId;

	// Called with each event this client receives (here: what the game server's stand-in sends, DeliverEvent).
	public static EventCallback OnEventCall;

	// The host's part: the game server's stand-in, given each event this client raises in a room
	// (event code, content, the sender's actor number), at the time it is raised.
	public static Action<byte, object, int> OnEventRaised;

	public static AuthenticationValues AuthValues { get; set; }

	// Seconds the connection would be kept while the app is in the background; nothing runs in the background here.
	public static float BackgroundTimeout { get; set; } = 60f;

	public static bool autoCleanUpPlayerObjects { get; set; } = true;

	// When set, connecting ends in the lobby (OnJoinedLobby) instead of on the master server (OnConnectedToMaster).
	public static bool autoJoinLobby { get; set; } = true;

	public static int sendRateOnSerialize { get; set; } = 10;

	public static bool connected
	{
		get { return _state == ClientState.Ready || _state == ClientState.Joining || _state == ClientState.Joined; }
	}

	// Connected and not in the middle of joining a room.
	public static bool connectedAndReady
	{
		get { return _state == ClientState.Ready || _state == ClientState.Joined; }
	}

	public static bool inRoom
	{
		get { return _state == ClientState.Joined; }
	}

	// In a room, the local player is its master client, being its only player.
	public static bool isMasterClient
	{
		get { return inRoom; }
	}

	public static PhotonPlayer player
	{
		get { return LocalPlayer; }
	}

	public static string playerName
	{
		get { return LocalPlayer.NickName; }
		set { LocalPlayer.NickName = value; }
	}

	// The room the local player is in, or null.
	public static Room room
	{
		get { return inRoom ? _room : null; }
	}

	// The network's clock, in seconds: the game time here.
	public static double time
	{
		get { return Time.timeAsDouble; }
	}

	// The host's part: the game server's stand-in sends an event to this client. It reaches OnEventCall's
	// subscribers on the next frame, if the client is in a room then. senderId 0 is the server.
	public static void DeliverEvent(byte eventCode, object content, int senderId = 0)
	{
		HeadlessPlayer.Post(() =>
		{
			EventCallback handlers = OnEventCall;
			if (inRoom && handlers != null)
			{
				handlers(eventCode, content, senderId);
			}
		});
	}

	// The address, port and app id name a server that is not needed here: the connection is made on the next frame.
	public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
	{
		if (_state != ClientState.Disconnected)
		{
			Debug.LogWarning("ConnectToMaster() failed. Can only connect while in state 'Disconnected'. Current state: " + _state);
			return false;
		}
		Connect();
		return true;
	}

	public static bool Reconnect()
	{
		if (!_wasConnected)
		{
			Debug.LogWarning("Reconnect() failed. It seems the client wasn't connected before?! Current state: " + _state);
			return false;
		}
		if (_state != ClientState.Disconnected)
		{
			Debug.LogWarning("Reconnect() failed. Can only connect while in state 'Disconnected'. Current state: " + _state);
			return false;
		}
		Connect();
		return true;
	}

	// Leaves the room at once (as an inactive player, who may rejoin it) and calls back OnDisconnectedFromPhoton on the next frame.
	public static void Disconnect()
	{
		if (_state == ClientState.Disconnected)
		{
			return;
		}
		Leave();
		SendMonoMessageNextFrame("OnDisconnectedFromPhoton");
	}

	// The host's part: the connection drops (as when the server stops hearing the client), out of the room as by
	// Disconnect; the scripts get OnConnectionFail with the cause, then OnDisconnectedFromPhoton, on the next frame.
	public static void LoseConnection(DisconnectCause cause)
	{
		if (_state == ClientState.Disconnected)
		{
			return;
		}
		Leave();
		SendMonoMessageNextFrame("OnConnectionFail", cause);
		SendMonoMessageNextFrame("OnDisconnectedFromPhoton");
	}

	private static void Leave()
	{
		_operation++;
		if (_state == ClientState.Joined)
		{
			_leftRoom = _room.PlayerTtl != 0 ? _room : null;
			_leftAt = Time.realtimeSinceStartup;
			_room = null;
			LocalPlayer.ID = -1;
		}
		_state = ClientState.Disconnected;
	}

	// There is no room here that another player made: the join fails on the next frame (OnPhotonRandomJoinFailed).
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		return FailJoin("JoinRandomRoom", "OnPhotonRandomJoinFailed", NoRandomMatchFound, "No match found");
	}

	// There is no room here that another player made: the join fails on the next frame (OnPhotonJoinRoomFailed).
	public static bool JoinRoom(string roomName)
	{
		return FailJoin("JoinRoom", "OnPhotonJoinRoomFailed", GameDoesNotExist, "Game does not exist");
	}

	// A join that fails on the next frame (unless a later operation overtakes it): the callback with PUN's error code and message.
	private static bool FailJoin(string operation, string callback, short errorCode, string message)
	{
		if (!CanJoin(operation))
		{
			return false;
		}
		int begun = Begin();
		HeadlessPlayer.Post(() =>
		{
			if (begun != _operation)
			{
				return;
			}
			_state = ClientState.Ready;
			SendMonoMessage(callback, errorCode, message);
		});
		return true;
	}

	// The room (named by the server, when roomName is null) is made on the next frame, with the options' custom
	// properties; the local player is its first actor and master client: OnCreatedRoom, then OnJoinedRoom. The room
	// the local player left is still there for its PlayerTtl: one of its name cannot be made (OnPhotonCreateRoomFailed).
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!CanJoin("CreateRoom"))
		{
			return false;
		}
		int operation = Begin();
		HeadlessPlayer.Post(() =>
		{
			if (operation != _operation)
			{
				return;
			}
			if (roomName != null && IsLeftRoomKept(roomName))
			{
				_state = ClientState.Ready;
				SendMonoMessage("OnPhotonCreateRoomFailed", GameIdAlreadyExists, "A game with the specified id already exist.");
				return;
			}
			Enter(new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, roomOptions ?? new RoomOptions()));
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	// Back into the room the local player left by disconnecting, within its PlayerTtl (OnJoinedRoom); else OnPhotonJoinRoomFailed.
	public static bool ReJoinRoom(string roomName)
	{
		if (!CanJoin("ReJoinRoom"))
		{
			return false;
		}
		int operation = Begin();
		HeadlessPlayer.Post(() =>
		{
			if (operation != _operation)
			{
				return;
			}
			if (IsLeftRoomKept(roomName))
			{
				Enter(_leftRoom);
				SendMonoMessage("OnJoinedRoom");
			}
			else
			{
				_state = ClientState.Ready;
				SendMonoMessage("OnPhotonJoinRoomFailed", GameDoesNotExist, "Game does not exist");
			}
		});
		return true;
	}

	private static bool IsLeftRoomKept(string roomName)
	{
		return _leftRoom != null && _leftRoom.Name == roomName && (_leftRoom.PlayerTtl < 0 || (Time.realtimeSinceStartup - _leftAt) * 1000f <= _leftRoom.PlayerTtl);
	}

	// In a room, the event goes to the game server's stand-in (OnEventRaised); not to this client itself.
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (!inRoom || eventCode >= 200)
		{
			Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
			return false;
		}
		Action<byte, object, int> server = OnEventRaised;
		if (server != null)
		{
			try
			{
				server(eventCode, eventContent, LocalPlayer.ID);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		return true;
	}

	// Everything is handed over at once here: nothing waits to be sent.
	public static void SendOutgoingCommands()
	{
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	// The local player's object: the prefab that Resources holds under that name, its PhotonViews owned by the local player.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!inRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + _state);
			return null;
		}
		return Build(prefabName, position, rotation, data, LocalPlayer.ID);
	}

	// A scene object, which the master client controls.
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!isMasterClient)
		{
			Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
			return null;
		}
		return Build(prefabName, position, rotation, data, 0);
	}

	// A view id of the local player's range that no live PhotonView holds.
	public static int AllocateViewID()
	{
		return AllocateViewID(LocalPlayer.ID);
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView == null)
		{
			Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
			return;
		}
		UnityEngine.Object.Destroy(targetView.gameObject);
	}

	internal static PhotonPlayer FindPlayer(int id)
	{
		return inRoom && id == LocalPlayer.ID ? LocalPlayer : null;
	}

	internal static void RegisterView(PhotonView view)
	{
		if (view.viewID != 0)
		{
			Views[view.viewID] = view;
		}
	}

	internal static void UnregisterView(PhotonView view)
	{
		PhotonView registered;
		if (Views.TryGetValue(view.viewID, out registered) && ReferenceEquals(registered, view))
		{
			Views.Remove(view.viewID);
		}
	}

	internal static void SendMonoMessageNextFrame(string methodName, params object[] parameters)
	{
		HeadlessPlayer.Post(() => SendMonoMessage(methodName, parameters));
	}

	// As PUN's callbacks: the method of that name on every script of the active objects, as Unity's SendMessage
	// calls it: with the one parameter (several are passed as one object[]), or with none if it takes none.
	private static void SendMonoMessage(string methodName, params object[] parameters)
	{
		foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
		{
			if (behaviour != null)
			{
				SendMessage(behaviour, methodName, parameters);
			}
		}
	}

	private static void SendMessage(UnityEngine.MonoBehaviour behaviour, string methodName, object[] parameters)
	{
		bool hasArgument = parameters.Length > 0;
		object argument = parameters.Length == 1 ? parameters[0] : parameters;
		for (Type current = behaviour.GetType(); current != null && current != typeof(UnityEngine.MonoBehaviour); current = current.BaseType)
		{
			MethodInfo withArgument = null;
			MethodInfo without = null;
			foreach (MethodInfo method in current.GetMethods(Declared))
			{
				if (method.Name != methodName)
				{
					continue;
				}
				ParameterInfo[] declared = method.GetParameters();
				if (declared.Length == 0)
				{
					without = method;
				}
				else if (declared.Length == 1 && hasArgument && (argument == null ? !declared[0].ParameterType.IsValueType : declared[0].ParameterType.IsInstanceOfType(argument)))
				{
					withArgument = method;
				}
			}
			if (withArgument == null && without == null)
			{
				continue;
			}
			try
			{
				if (withArgument != null)
				{
					withArgument.Invoke(behaviour, new object[] { argument });
				}
				else
				{
					without.Invoke(behaviour, null);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return;
		}
	}

	private static void Connect()
	{
		int operation = ++_operation;
		_state = ClientState.Connecting;
		_wasConnected = true;
		HeadlessPlayer.Post(() =>
		{
			if (operation != _operation)
			{
				return;
			}
			_state = ClientState.Ready;
			SendMonoMessage(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
		});
	}

	private static bool CanJoin(string operation)
	{
		if (_state != ClientState.Ready)
		{
			Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster. Current state: " + _state);
			return false;
		}
		return true;
	}

	private static int Begin()
	{
		_state = ClientState.Joining;
		return ++_operation;
	}

	private static void Enter(Room joined)
	{
		_room = joined;
		_leftRoom = null;
		LocalPlayer.ID = LocalActorNumber;
		_state = ClientState.Joined;
	}

	private static int AllocateViewID(int ownerId)
	{
		bool scene = ownerId == 0;
		int last = scene ? _lastSceneSubId : _lastPlayerSubId;
		for (int i = 1; i < MAX_VIEW_IDS; i++)
		{
			int subId = (last + i) % MAX_VIEW_IDS;
			if (subId == 0)
			{
				continue;
			}
			int viewId = ownerId * MAX_VIEW_IDS + subId;
			if (!Views.ContainsKey(viewId))
			{
				if (scene)
				{
					_lastSceneSubId = subId;
				}
				else
				{
					_lastPlayerSubId = subId;
				}
				return viewId;
			}
		}
		throw new InvalidOperationException("AllocateViewID() failed. User " + ownerId + " is out of subIds, as all viewIDs are used.");
	}

	// The prefab's PhotonViews get fresh view ids of that owner and the instantiation data before it is cloned, so that
	// the clone's scripts see them from Awake on, as in PUN; then the root object's scripts get OnPhotonInstantiate.
	private static GameObject Build(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		if (views.Length == 0)
		{
			Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
			return null;
		}
		int[] viewIds = new int[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			viewIds[i] = AllocateViewID(ownerId);
		}

		Vector3 prefabPosition = prefab.transform.position;
		Quaternion prefabRotation = prefab.transform.rotation;
		int[] prefabViewIds = new int[views.Length];
		int[] prefabOwnerIds = new int[views.Length];
		object[][] prefabData = new object[views.Length][];
		for (int i = 0; i < views.Length; i++)
		{
			prefabViewIds[i] = views[i].viewID;
			prefabOwnerIds[i] = views[i].ownerId;
			prefabData[i] = views[i].instantiationData;
		}
		GameObject instance;
		try
		{
			prefab.transform.position = position;
			prefab.transform.rotation = rotation;
			for (int i = 0; i < views.Length; i++)
			{
				views[i].viewID = viewIds[i];
				views[i].instantiationData = data;
			}
			instance = UnityEngine.Object.Instantiate(prefab);
		}
		finally
		{
			prefab.transform.position = prefabPosition;
			prefab.transform.rotation = prefabRotation;
			for (int i = 0; i < views.Length; i++)
			{
				views[i].viewID = prefabViewIds[i];
				views[i].ownerId = prefabOwnerIds[i];
				views[i].instantiationData = prefabData[i];
			}
		}

		object[] info = { new PhotonMessageInfo(time) };
		foreach (Component component in instance.ComponentsSnapshot())
		{
			UnityEngine.MonoBehaviour behaviour = component as UnityEngine.MonoBehaviour;
			if (behaviour != null)
			{
				SendMessage(behaviour, "OnPhotonInstantiate", info);
			}
		}
		return instance;
	}
}
