// Stand-in for PUN classic's Room: the room the local player created, with its custom properties.
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
	internal Room(string name, RoomOptions options) : base(name)
	{
		IsOpen = true;
		PlayerTtl = options.PlayerTtl;
		Merge(options.CustomRoomProperties);
	}

	public bool IsOpen { get; set; }

	// How long, in milliseconds, a player who left may rejoin (-1: always; 0: never).
	internal int PlayerTtl { get; }

	// Sets (a null value: removes) the properties with string keys, as the server would, and calls back
	// OnPhotonCustomRoomPropertiesChanged on the next frame.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null || propertiesToSet.Count == 0)
		{
			return;
		}
		Hashtable changed = Merge(propertiesToSet);
		PhotonNetwork.SendMonoMessageNextFrame("OnPhotonCustomRoomPropertiesChanged", changed);
	}

	// Values cross the network: a value of a custom type comes back as a copy made by its registered delegates.
	private Hashtable Merge(Hashtable properties)
	{
		Hashtable changed = new Hashtable();
		if (properties == null)
		{
			return changed;
		}
		foreach (var pair in properties)
		{
			string key = pair.Key as string;
			if (key == null)
			{
				continue;
			}
			object value = PhotonPeer.Transfer(pair.Value);
			changed[key] = value;
			if (value == null)
			{
				CustomProperties.Remove(key);
			}
			else
			{
				CustomProperties[key] = value;
			}
		}
		return changed;
	}
}
