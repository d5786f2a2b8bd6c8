/*
 * Test module state: its money, a player name and a count of AnotherTestCommand calls.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class MyTestModuleState
	{
		[Key(0)]
		public int Money;

		[Key(1)]
		public string PlayerName;

		[Key(2)]
		public int AnotherTestCommandCount;
	}
}
