/*
 * No fields; the record carries nothing but its own type.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsQuestsModule_DebugSkipCooldown
	{
	}
}
