/*
 * One lockerId string, serialized by position at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class LockerModule_Unlock
	{
		[Key(1)]
		public string lockerId { get; set; }
	}
}
