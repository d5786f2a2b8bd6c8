using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The random numbers of the shared logic: a generator whose state is saved with the player,
	/// so that the client and the back end, running the same commands, draw the same numbers.
	/// The first draw seeds it with the time of its command.
	/// </summary>
	public class RandomModule : SharedLogicModule<RandomModuleState>
	{
		/// <summary>
		/// A number in [0, 1).
		/// </summary>
		public double Random()
		{
			return (NextBits() >> 11) / (double)(1UL << 53);
		}

		/// <summary>
		/// A whole number in [min, maxExclusive); min when the range is empty.
		/// </summary>
		public int RandomInt(int min, int maxExclusive)
		{
			if (maxExclusive <= min)
				return min;

			return min + (int)(Random() * ((long)maxExclusive - min));
		}

		// xorshift64*
		private ulong NextBits()
		{
			var x = (ulong)State.Seed;
			if (x == 0)
				x = (ulong)CommandTimestamp.Ticks | 1UL;

			x ^= x >> 12;
			x ^= x << 25;
			x ^= x >> 27;
			State.Seed = (long)x;
			return x * 0x2545F4914F6CDD1DUL;
		}
	}
}
