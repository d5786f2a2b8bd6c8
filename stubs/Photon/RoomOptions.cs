// Stand-in for PUN classic's RoomOptions: the settings of a room to create.
using ExitGames.Client.Photon;

public class RoomOptions
{
	public byte MaxPlayers { get; set; }

	public Hashtable CustomRoomProperties { get; set; }

	public string[] CustomRoomPropertiesForLobby { get; set; }

	// In milliseconds.
	public int EmptyRoomTtl { get; set; }

	// In milliseconds.
	public int PlayerTtl { get; set; }

	// The server plugins that run the room's game logic.
	public string[] Plugins { get; set; }
}
