using System;
using UnityEngine;

namespace DraviBex.ServerClientUtils {
	/// <summary>
	/// The time the shared logic's commands are stamped with: the clock at start, counted on with the
	/// game's own clock.
	/// </summary>
	public class SharedTime {
		private readonly DateTime _startTime;
		private readonly float _startRealtime;

		public SharedTime(DateTime startTime) {
			_startTime = startTime;
			_startRealtime = Time.realtimeSinceStartup;
		}

		public DateTime Now {
			get { return _startTime.AddSeconds(Time.realtimeSinceStartup - _startRealtime); }
		}
	}
}
