/*
 * Client message under key 6, carrying a serial number like DesertWarsServerMessage.SerialNumber.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class SyncClientState
	{
		[Key(0)]
		public int LastSerialNumber { get; set; }
	}
}
