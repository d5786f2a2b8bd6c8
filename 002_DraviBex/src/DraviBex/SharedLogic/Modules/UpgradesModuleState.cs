/*
 * MessagePack state holding the pending upgrade id, null when idle, and its start as DateTime
 * ticks.
 */
using MessagePack;
using DraviBex.SharedLogicBase;
using MessagePack.Formatters;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(false)]
	public class UpgradesModuleState
	{
		[Key(1)]
		public string CurrentUpgrade;
		[Key(2)]
		public long UpgradeBeginTimestamp;
	}
}
