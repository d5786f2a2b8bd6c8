// Stand-in for PUN classic's RoomInfo: a room's name and custom properties.
using ExitGames.Client.Photon;

public class RoomInfo
{
	private readonly Hashtable _customProperties = new Hashtable();

	internal RoomInfo(string name)
	{
		Name = name;
	}

	public string Name { get; }

	public Hashtable CustomProperties
	{
		get { return _customProperties; }
	}
}
