// Stand-in for Unity's UnityEngine.AnimatorStateInfo: where an Animator is in its current state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly float _normalizedTime;

		internal AnimatorStateInfo(float normalizedTime)
		{
			_normalizedTime = normalizedTime;
		}

		public float normalizedTime
		{
			get { return _normalizedTime; }
		}
	}
}
