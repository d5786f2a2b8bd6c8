// Stand-in for Photon's ExitGames.Client.Photon.SerializeStreamMethod: writes a custom type's value; returns the bytes written.
namespace ExitGames.Client.Photon
{
	public delegate short SerializeStreamMethod(StreamBuffer outStream, object customObject);
}
