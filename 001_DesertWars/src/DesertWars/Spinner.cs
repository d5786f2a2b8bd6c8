/*
 * Spins a transform continuously, adding -360 degrees around local Z every _duration seconds with
 * linear easing and endless loops. It starts on enable when configured to. Play restarts the spin
 * and Stop kills it.
 */
using DG.Tweening;
using UnityEngine;

namespace DesertWars
{
	public class Spinner : MonoBehaviour
	{
		[SerializeField]
		private Transform _spinner;
		[SerializeField]
		private float _duration = 1;
		[SerializeField]
		private bool _startOnEnable = true;
		[SerializeField]
		private bool _killOnEnable = true;

		private Tween _spin;

		private void OnEnable()
		{
			// Kill(false) stops the old tween without jumping it to its end, so two spins never
			// stack on one transform.
			if (_killOnEnable && _spin != null)
			{
				_spin.Kill(false);
			}
			
			if (!enabled)
			{
				return;
			}

			if (_startOnEnable)
			{
				_spin = _spinner.DOLocalRotate(new Vector3(0, 0, -360), _duration, RotateMode.LocalAxisAdd)
					.SetLoops(-1)
					.SetEase(Ease.Linear);
			}
		}

		[ContextMenu("stop")]
		public void Stop()
		{
			if (_spin != null)
			{
				_spin.Kill(false);
			}
		}

		[ContextMenu("play")]
		public void Play()
		{
			if (_spin != null)
			{
				_spin.Kill(false);
			}

			_spin = _spinner.DOLocalRotate(new Vector3(0, 0, -360), _duration, RotateMode.LocalAxisAdd)
				.SetLoops(-1)
				.SetEase(Ease.Linear);
		}
	}
}
