/*
 * Holds the command time, in ticks, of the player's last login, set by MigrationModule.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class MigrationModuleState
	{
		[Key(0)]
		public long LastLoginTimestamp;
	}
}
