using System;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// The maths the shared logic uses, the same on the client and on the back end.
	/// </summary>
	public static class LordaraMathf
	{
		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static int RoundToInt(float value)
		{
			return (int)Math.Round(value, MidpointRounding.ToEven);
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}
	}
}
