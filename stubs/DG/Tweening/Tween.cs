// Stand-in for DOTween's Tween: the base of tweens and sequences; moves along its delay, duration and loops as the frame loop advances it, and fires its callbacks.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal float duration;
		internal float delay;
		// How many times the tween plays; -1 loops forever. Each loop restarts from the start value.
		internal int loops = 1;
		// DOTween eases with OutQuad unless told otherwise.
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onStart;
		internal TweenCallback onComplete;
		// False once the tween is killed; a killed tween never moves again.
		internal bool active = true;
		// The sequence this tween is nested in, which then moves it; null for a tween on its own.
		internal Sequence sequenceParent;

		// How close to its end a tween counts as ended, so that frame steps summed in floats end it on time.
		private const float EndTolerance = 1e-5f;

		// Time since the tween began, its delay included; only a tween on its own keeps it.
		private float _elapsed;
		private bool _started;
		private bool _completed;

		internal bool IsComplete
		{
			get { return _completed; }
		}

		/// <summary>The time from beginning to end, delay and all loops included; endless for endless loops.</summary>
		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
		}

		/// <summary>Whether the object the tween animates, or one a nested tween animates, has been destroyed.</summary>
		internal abstract bool HasDestroyedTarget();

		/// <summary>Reads the start values; called once, when the delay is over.</summary>
		protected abstract void Startup();

		/// <summary>Applies the state at time within the loop with the given index (0 for the first).</summary>
		protected abstract void Apply(float time, int loop);

		/// <summary>Moves a tween on its own by the given time.</summary>
		internal void Advance(float deltaTime)
		{
			_elapsed += deltaTime;
			Goto(_elapsed);
		}

		/// <summary>
		/// Moves the tween to the given time since it began, its delay included: starts it when the
		/// delay is over (reading its start values and firing OnStart), applies its state, and marks
		/// it complete and fires OnComplete when it reaches the end of its last loop.
		/// </summary>
		internal void Goto(float time)
		{
			if (_completed || time < delay)
			{
				return;
			}

			if (!_started)
			{
				_started = true;
				Startup();
				Fire(onStart);
			}

			float local = time - delay;
			if (loops >= 0 && local >= duration * loops - EndTolerance)
			{
				Apply(duration, Math.Max(0, loops - 1));
				if (!active)
				{
					// Killed by a callback while its state was applied.
					return;
				}

				_completed = true;
				Fire(onComplete);
				return;
			}

			int loop = duration > 0f ? (int)(local / duration) : 0;
			Apply(local - loop * duration, loop);
		}

		/// <summary>Lets a nested tween play again when its sequence starts a new loop; its start values stay.</summary>
		internal virtual void Rewind()
		{
			_completed = false;
		}

		/// <summary>Stops the tween for good; when complete is set, it first jumps to its end and fires OnComplete (an endless loop has no end).</summary>
		internal void KillTween(bool complete)
		{
			if (!active)
			{
				return;
			}

			if (complete && loops >= 0)
			{
				Goto(FullDuration);
			}

			Deactivate();
			DOTween.Remove(this);
		}

		/// <summary>Marks the tween, and in a sequence everything nested in it, as killed.</summary>
		internal virtual void Deactivate()
		{
			active = false;
		}

		/// <summary>The eased fraction of the way from start to end: Linear as is, OutQuad slowing down towards the end.</summary>
		protected float EasedFraction(float time)
		{
			float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
			switch (ease)
			{
				case Ease.OutQuad:
					return t * (2f - t);
				default:
					return t;
			}
		}

		/// <summary>Fires a callback; an exception in it is logged and the tween goes on, as in DOTween's safe mode.</summary>
		internal static void Fire(TweenCallback callback)
		{
			if (callback == null)
			{
				return;
			}

			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogWarning("DOTween: an error in a tween callback was caught: " + e);
			}
		}
	}
}
