using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class RandomModuleState
	{
		/// <summary>
		/// The generator's state; 0 until the first draw seeds it.
		/// </summary>
		[Key(0)]
		public long Seed;
	}
}
