// Stand-in for PUN classic's PhotonPlayer: the local player, the only one on this machine alone.
public class PhotonPlayer
{
	internal PhotonPlayer(int id)
	{
		ID = id;
	}

	// The actor number in the room; -1 outside a room.
	public int ID { get; internal set; }

	// Only other players can be inactive (away for a while from a room they may rejoin); there are none here.
	public bool IsInactive
	{
		get { return false; }
	}

	// As PUN: an empty name (or none) leaves the name as it was.
	public string NickName
	{
		get { return _nickName; }
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				_nickName = value;
			}
		}
	}

	private string _nickName = string.Empty;
}
