/*
 * Server message under key 17, carrying the CubesLimit integer.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class GrabPointsInitialize
	{
		[Key(1)]
		public int CubesLimit { get; set; }
	}
}
