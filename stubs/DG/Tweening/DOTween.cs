// Stand-in for DOTween's DOTween class: creates tweens and sequences, and moves every running tween once a frame by the frame's scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		// The running tweens that are not nested in a sequence, in the order they were made.
		private static readonly List<Tween> s_Running = new List<Tween>();

		static DOTween()
		{
			HeadlessPlayer.OnFrame += Update;
		}

		/// <summary>A new empty sequence; it plays from the next frame and is killed when it ends.</summary>
		public static Sequence Sequence()
		{
			return Register(new Sequence());
		}

		/// <summary>Moves a float from the getter's value when the tween starts to endValue over duration seconds.</summary>
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Register(new ValueTweener<float>(null, getter, setter, endValue, duration, LerpFloat));
		}

		/// <summary>Moves an int from the getter's value when the tween starts to endValue over duration seconds, rounding each step.</summary>
		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Register(new ValueTweener<int>(null, getter, setter, endValue, duration, LerpInt));
		}

		internal static T Register<T>(T tween) where T : Tween
		{
			s_Running.Add(tween);
			return tween;
		}

		internal static void Remove(Tween tween)
		{
			s_Running.Remove(tween);
		}

		/// <summary>Kills the running tweens whose target is the given object and returns how many.</summary>
		internal static int KillByTarget(object target, bool complete)
		{
			int killed = 0;
			foreach (Tween tween in s_Running.ToArray())
			{
				Tweener tweener = tween as Tweener;
				if (tweener != null && tweener.active && ReferenceEquals(tweener.target, target))
				{
					tweener.KillTween(complete);
					killed++;
				}
			}

			return killed;
		}

		internal static float LerpFloat(float start, float end, float fraction)
		{
			return fraction >= 1f ? end : start + (end - start) * fraction;
		}

		internal static int LerpInt(int start, int end, float fraction)
		{
			return fraction >= 1f ? end : (int)Math.Round(start + (end - start) * (double)fraction);
		}

		// Once a frame: a tween whose target was destroyed is killed; the others move by the frame's
		// scaled time, and those that reach their end are killed. A tween made during this update
		// first moves in the next frame. An exception in a tween's setter kills that tween and is
		// logged, as in DOTween's safe mode.
		private static void Update()
		{
			if (s_Running.Count == 0)
			{
				return;
			}

			float deltaTime = Time.deltaTime;
			foreach (Tween tween in s_Running.ToArray())
			{
				if (!tween.active)
				{
					continue;
				}

				if (tween.HasDestroyedTarget())
				{
					tween.KillTween(false);
					continue;
				}

				try
				{
					tween.Advance(deltaTime);
				}
				catch (Exception e)
				{
					// One line, as DOTween's safe mode reports a tween whose target or field is missing: the method, not its file.
					string where = e.StackTrace != null ? " " + e.StackTrace.Split('\n')[0].Trim().Split(" in ")[0] : string.Empty;
					Debug.LogWarning("DOTween: a tween was killed after an error while it moved: " + e.GetType().Name + ": " + e.Message + where);
					tween.KillTween(false);
					continue;
				}

				if (tween.IsComplete)
				{
					tween.KillTween(false);
				}
			}
		}
	}
}
