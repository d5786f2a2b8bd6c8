/*
 * No members: the record carries no data, only its type.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ChipModule_DebugGiveRandomChip
	{
	}
}
