/*
 * MessagePack message carrying the countdown's delay before start, under key 1.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class BeforeStartCountodountStarted
	{
		/// <summary>Milliseconds.</summary>
		[Key(1)]
		public int BeforeStartDelay { get; set; }
	}
}
