// Stand-in for Unity's UnityEngine.Random: random numbers from one generator, seeded at start-up or by `seed`.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static int _seed = Environment.TickCount;
		private static System.Random _generator = new System.Random(_seed);

		public static int seed
		{
			get { return _seed; }
			set
			{
				_seed = value;
				_generator = new System.Random(value);
			}
		}

		// Between min and max, both included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)_generator.NextDouble();
		}

		// From min (included) to max (excluded); min when they are equal; from max (excluded) to min (included) when max is less.
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (min < max)
			{
				return _generator.Next(min, max);
			}
			return (int)(min - _generator.NextInt64(0, (long)min - max));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = _generator.NextDouble() * 2 * Math.PI;
				double radius = Math.Sqrt(_generator.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = _generator.NextDouble() * 2 - 1;
				double angle = _generator.NextDouble() * 2 * Math.PI;
				double ring = Math.Sqrt(1 - z * z);
				return new Vector3((float)(ring * Math.Cos(angle)), (float)(ring * Math.Sin(angle)), (float)z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Cbrt(_generator.NextDouble()); }
		}
	}
}
