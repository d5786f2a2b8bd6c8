// Stand-in for Photon's ExitGames.Client.Photon.DeserializeStreamMethod: reads back a custom type's value of that many bytes.
namespace ExitGames.Client.Photon
{
	public delegate object DeserializeStreamMethod(StreamBuffer inStream, short length);
}
