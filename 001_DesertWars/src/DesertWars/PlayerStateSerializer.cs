/*
 * Converts a PlayerState to bytes and back for Photon streams. SerializePlayerState writes the
 * bytes and returns their count as a short, and DeserializePlayerState reads exactly that many
 * bytes back into a PlayerState.
 */
using ExitGames.Client.Photon;
using DraviBex.UniversalSerializer;
using TestPlugins.DesertWars.Protobuff;

namespace DesertWars
{
    public class PlayerStateSerializer
    {
        public static short SerializePlayerState(StreamBuffer outStream, object customobject)
        {
            var state = (PlayerState)customobject;
            var data = Serializer.Serialize(state);
            outStream.Write(data, 0, data.Length);
            return (short) data.Length;
        }

        public static object DeserializePlayerState(StreamBuffer inStream, short length)
        {
            var data = new byte[length];
            inStream.Read(data, 0, length);
            return Serializer.Deserialize<PlayerState>(data);
        }
    }
}
