/*
 * No members; an empty MessagePack record with nothing to carry.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MyTestModuleLogic_AnotherTestCommand
	{
	}
}
