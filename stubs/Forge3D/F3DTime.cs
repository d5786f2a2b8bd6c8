// Stand-in for Forge3D's F3DTime: timers that call back after a delay, once or a number of times, run by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
	public class F3DTime : MonoBehaviour
	{
		private class Timer
		{
			public int id;
			public float period;
			public float left;
			public int repeats; // 0: until removed
			public Action action;
		}

		private static F3DTime _time;

		public static F3DTime time
		{
			get
			{
				if (_time == null)
				{
					_time = new GameObject("F3DTime").AddComponent<F3DTime>();
				}
				return _time;
			}
		}

		private readonly List<Timer> _timers = new List<Timer>();
		private int _lastId;

		// Calls action every delay seconds until the timer is removed.
		public int AddTimer(float delay, Action action)
		{
			return AddTimer(delay, 0, action);
		}

		// Calls action every delay seconds, count times.
		public int AddTimer(float delay, int count, Action action)
		{
			_lastId++;
			_timers.Add(new Timer { id = _lastId, period = delay, left = delay, repeats = count, action = action });
			return _lastId;
		}

		public void RemoveTimer(int id)
		{
			_timers.RemoveAll(t => t.id == id);
		}

		private void Update()
		{
			foreach (Timer timer in _timers.ToArray())
			{
				if (!_timers.Contains(timer))
				{
					continue;
				}
				timer.left -= Time.deltaTime;
				if (timer.left > 0f)
				{
					continue;
				}
				timer.left += timer.period;
				if (timer.repeats > 0 && --timer.repeats == 0)
				{
					_timers.Remove(timer);
				}
				timer.action();
			}
		}
	}
}
