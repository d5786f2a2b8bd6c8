/*
 * Holds the newName string, serialized by position at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MyTestModuleLogic_SetPlayerName
	{
		[Key(1)]
		public string newName { get; set; }
	}
}
