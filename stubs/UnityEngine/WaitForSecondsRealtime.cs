// Stand-in for Unity's UnityEngine.WaitForSecondsRealtime: a coroutine waits this much unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float _seconds;
		private float _until = -1f;

		public WaitForSecondsRealtime(float time)
		{
			_seconds = time;
		}

		// The wait starts when the coroutine first asks.
		public override bool keepWaiting
		{
			get
			{
				if (_until < 0f)
				{
					_until = Time.realtimeSinceStartup + _seconds;
				}
				return Time.realtimeSinceStartup < _until - Time.Tolerance;
			}
		}
	}
}
