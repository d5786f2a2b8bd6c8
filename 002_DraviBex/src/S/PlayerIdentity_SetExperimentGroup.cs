/*
 * Holds the group as a plain int at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PlayerIdentity_SetExperimentGroup
	{
		[Key(1)]
		public int group { get; set; }
	}
}
