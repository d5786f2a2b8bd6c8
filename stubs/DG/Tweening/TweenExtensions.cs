// Stand-in for DOTween's TweenExtensions: controls a running tween.
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		/// <summary>Stops the tween for good, without firing OnComplete unless complete is set, in which case it first jumps to its end. Null, killed and nested tweens are left alone.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.sequenceParent != null)
			{
				return;
			}

			t.KillTween(complete);
		}

		/// <summary>Plays the tween; tweens play from the moment they are made and nothing here pauses them, so there is nothing to resume.</summary>
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}
	}
}
