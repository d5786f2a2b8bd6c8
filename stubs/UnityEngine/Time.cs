// Stand-in for Unity's UnityEngine.Time: game time that advances a fixed step (1/30 s) each headless frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		// The length of one headless frame, in unscaled seconds.
		internal const float Step = 1f / 30f;
		internal const double Tolerance = 1E-06;

		private static double _time;
		private static double _unscaledTime;
		private static float _timeScale = 1f;

		public static float time
		{
			get { return (float)_time; }
		}

		internal static double timeAsDouble
		{
			get { return _time; }
		}

		public static float deltaTime { get; private set; } = Step;

		public static float unscaledTime
		{
			get { return (float)_unscaledTime; }
		}

		public static float unscaledDeltaTime { get; private set; } = Step;

		// Follows unscaled game time, not the wall clock, so that runs repeat exactly.
		public static float realtimeSinceStartup
		{
			get { return (float)_unscaledTime; }
		}

		// FixedUpdate runs once a frame, so the fixed step is the frame step.
		public static float fixedDeltaTime
		{
			get { return Step; }
		}

		public static float fixedTime
		{
			get { return (float)_time; }
		}

		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return _timeScale; }
			set
			{
				if (value < 0f)
				{
					Debug.LogError("Time.timeScale is out of range: it can't be negative.");
					return;
				}
				_timeScale = value;
			}
		}

		// Called by HeadlessPlayer at the end of each frame.
		internal static void Advance()
		{
			deltaTime = Step * _timeScale;
			unscaledDeltaTime = Step;
			_time += (double)Step * _timeScale;
			_unscaledTime += Step;
			frameCount++;
		}
	}
}
