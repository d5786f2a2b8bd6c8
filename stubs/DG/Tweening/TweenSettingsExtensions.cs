// Stand-in for DOTween's TweenSettingsExtensions: sets a tween's ease, delay, loops and callbacks, and builds sequences.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null && t.active)
			{
				t.ease = ease;
			}

			return t;
		}

		/// <summary>Waits the given seconds before the tween starts.</summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null && t.active)
			{
				t.delay = delay < 0f ? 0f : delay;
			}

			return t;
		}

		/// <summary>Plays the tween the given number of times, each from its start value; -1 loops forever.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (t != null && t.active)
			{
				t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
			}

			return t;
		}

		/// <summary>Sets the callback fired when the tween ends, after its last loop; not when it is killed without completing.</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
			{
				t.onComplete = action;
			}

			return t;
		}

		/// <summary>Sets the callback fired when the tween starts, once its delay is over.</summary>
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
			{
				t.onStart = action;
			}

			return t;
		}

		/// <summary>Nests the tween at the sequence's current end.</summary>
		public static Sequence Append(this Sequence s, Tween t)
		{
			if (s != null && s.active)
			{
				s.AddTween(s.duration, t);
			}

			return s;
		}

		/// <summary>Places the callback at the sequence's current end.</summary>
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			if (s != null && s.active && callback != null)
			{
				s.AddCallback(s.duration, callback);
			}

			return s;
		}

		/// <summary>Nests the tween at the given time position of the sequence.</summary>
		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			if (s != null && s.active)
			{
				s.AddTween(atPosition, t);
			}

			return s;
		}

		/// <summary>Nests the tween at the position of the tween or callback placed last, so both play together.</summary>
		public static Sequence Join(this Sequence s, Tween t)
		{
			if (s != null && s.active)
			{
				s.AddTween(s.LastInsertPosition, t);
			}

			return s;
		}
	}
}
