/*
 * One int, exp, serialized by position at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ExperienceModule_DebugAddExp
	{
		[Key(1)]
		public int exp { get; set; }
	}
}
