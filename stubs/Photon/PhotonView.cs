// Stand-in for PUN classic's PhotonView: a networked object's id and owner, its instantiation data, and its RPCs,
// which run on this machine (the only one here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private int _viewId;
	private int _ownerId;
	private object[] _instantiationData;

	[NonSerialized]
	private bool _didAwake;

	// The components whose OnPhotonSerializeView streams this view's state.
	public List<Component> ObservedComponents = new List<Component>();

	// Setting it also sets the owner: the actor whose range (ID * 1000 ...) the id lies in; 0 for scene objects.
	public int viewID
	{
		get { return _viewId; }
		set
		{
			if (_didAwake)
			{
				PhotonNetwork.UnregisterView(this);
			}
			_ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			_viewId = value;
			if (_didAwake)
			{
				PhotonNetwork.RegisterView(this);
			}
		}
	}

	public int ownerId
	{
		get { return _ownerId; }
		set { _ownerId = value; }
	}

	public int OwnerActorNr
	{
		get { return _ownerId; }
	}

	// The owner, when it is in the room: the local player or nobody (a scene object, or an owner who left).
	public PhotonPlayer owner
	{
		get { return PhotonNetwork.FindPlayer(_ownerId); }
	}

	// The local player's, or one the master client (the local player, in a room) controls because its owner is not in the room.
	public bool isMine
	{
		get { return _ownerId == PhotonNetwork.player.ID || (owner == null && PhotonNetwork.isMasterClient); }
	}

	public object[] instantiationData
	{
		get { return _instantiationData; }
		set { _instantiationData = value; }
	}

	private void Awake()
	{
		_didAwake = true;
		if (_viewId != 0)
		{
			PhotonNetwork.RegisterView(this);
		}
	}

	private void OnDestroy()
	{
		PhotonNetwork.UnregisterView(this);
	}

	// Every target is this machine: the [PunRPC] methods of that name on this GameObject's scripts run now, as
	// PUN runs an RPC for All, MasterClient (when it is the master client) or AllViaServer in offline mode.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.connected)
		{
			Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode! (RPC " + methodName + ")");
			return;
		}
		if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
		{
			Debug.LogWarning("RPC " + methodName + " not sent: there is no master client outside a room.");
			return;
		}
		ExecuteRpc(methodName, parameters ?? new object[0]);
	}

	// The owner changes now; OnOwnershipTransfered is called back on the next frame, as the server's answer would be.
	public void TransferOwnership(int newOwnerId)
	{
		PhotonPlayer oldOwner = owner;
		_ownerId = newOwnerId;
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.SendMonoMessageNextFrame("OnOwnershipTransfered", this, PhotonNetwork.FindPlayer(newOwnerId), oldOwner);
		}
	}

	private void ExecuteRpc(string methodName, object[] parameters)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.time);
		bool found = false;
		foreach (Component component in gameObject.ComponentsSnapshot())
		{
			UnityEngine.MonoBehaviour behaviour = component as UnityEngine.MonoBehaviour;
			if (behaviour is null)
			{
				continue;
			}
			bool takesInfo;
			MethodInfo method = FindRpc(behaviour.GetType(), methodName, parameters, out takesInfo);
			if (method == null)
			{
				continue;
			}
			found = true;
			object[] arguments = parameters;
			if (takesInfo)
			{
				arguments = new object[parameters.Length + 1];
				parameters.CopyTo(arguments, 0);
				arguments[parameters.Length] = info;
			}
			try
			{
				method.Invoke(behaviour, arguments);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
		if (!found)
		{
			Debug.LogError("PhotonView with ID " + _viewId + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + TypeNames(parameters));
		}
	}

	// The most derived [PunRPC] method of that name whose parameters take the arguments (and, last, a PhotonMessageInfo if it asks for one).
	private static MethodInfo FindRpc(Type type, string methodName, object[] parameters, out bool takesInfo)
	{
		for (Type current = type; current != null && current != typeof(UnityEngine.MonoBehaviour); current = current.BaseType)
		{
			foreach (MethodInfo method in current.GetMethods(Declared))
			{
				if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true))
				{
					continue;
				}
				ParameterInfo[] declared = method.GetParameters();
				takesInfo = declared.Length == parameters.Length + 1 && declared[parameters.Length].ParameterType == typeof(PhotonMessageInfo);
				if ((declared.Length == parameters.Length || takesInfo) && Accepts(declared, parameters))
				{
					return method;
				}
			}
		}
		takesInfo = false;
		return null;
	}

	private static bool Accepts(ParameterInfo[] declared, object[] parameters)
	{
		for (int i = 0; i < parameters.Length; i++)
		{
			Type type = declared[i].ParameterType;
			object value = parameters[i];
			if (value == null ? type.IsValueType : !type.IsInstanceOfType(value))
			{
				return false;
			}
		}
		return true;
	}

	private static string TypeNames(object[] parameters)
	{
		string[] names = new string[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			names[i] = parameters[i] == null ? "null" : parameters[i].GetType().Name;
		}
		return string.Join(", ", names);
	}
}
