/*
 * Holds a single int level under MessagePack key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ExperienceModule_DebugSetLevel
	{
		[Key(1)]
		public int level { get; set; }
	}
}
