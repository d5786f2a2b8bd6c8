/*
 * The timezone travels as an int at key 1, not a string.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PlayerIdentity_SetTimeZone
	{
		[Key(1)]
		public int timezone { get; set; }
	}
}
