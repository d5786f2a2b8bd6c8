/*
 * Server message under key 4; its one field sits at MessagePack key 0.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class PrepareToStart
	{
		/// <summary>Seconds.</summary>
		[Key(0)]
		public int StartMatchDelay { get; set; }
	}
}
