// Stand-in for DOTween's ShortcutExtensions: tweens on Unity components (scale, rotation, audio volume) that target the component, and DOKill by target.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>Kills the running tweens that target the component, completing them first when complete is set; returns how many.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.KillByTarget(target, complete);
		}

		/// <summary>Scales the transform uniformly to endValue.</summary>
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOTween.Register(new ValueTweener<Vector3>(target, () => target.localScale,
				x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration, LerpVector3));
		}

		/// <summary>Turns the transform by endValue (Euler angles) around its local axes, from its local rotation when the tween starts.</summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			// RotateMode.LocalAxisAdd, the only mode: each step is the start rotation turned by that
			// fraction of endValue.
			return DOTween.Register(new ValueTweener<Quaternion>(target, () => target.localRotation,
				x => target.localRotation = x, Quaternion.identity, duration,
				(start, end, fraction) => start * Quaternion.Euler(endValue * fraction)));
		}

		/// <summary>Moves the audio source's volume to endValue.</summary>
		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.Register(new ValueTweener<float>(target, () => target.volume,
				x => target.volume = x, endValue, duration, DOTween.LerpFloat));
		}

		private static Vector3 LerpVector3(Vector3 start, Vector3 end, float fraction)
		{
			return fraction >= 1f ? end : start + (end - start) * fraction;
		}
	}
}
