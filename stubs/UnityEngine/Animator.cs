// Stand-in for Unity's UnityEngine.Animator: animates nothing; its empty states last one second, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	// The game's controllers are not part of the source, so no state has a clip: a state's normalized time runs from the
	// moment it was played, with the game time and the animator's speed. Bool parameters are kept.
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private float _speed = 1f;
		private float _normalizedAtMark;
		private float _timeAtMark = Time.time;

		public float speed
		{
			get { return _speed; }
			set
			{
				Mark(NormalizedTime());
				_speed = value;
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(NormalizedTime());
		}

		public void Play(string stateName)
		{
			Mark(0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Mark(normalizedTime);
		}

		public void SetBool(string name, bool value)
		{
			_bools[name] = value;
		}

		private float NormalizedTime()
		{
			return _normalizedAtMark + (Time.time - _timeAtMark) * _speed;
		}

		private void Mark(float normalizedTime)
		{
			_normalizedAtMark = normalizedTime;
			_timeAtMark = Time.time;
		}
	}
}
