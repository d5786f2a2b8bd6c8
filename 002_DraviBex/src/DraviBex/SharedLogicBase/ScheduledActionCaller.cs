using System;
using System.Collections.Generic;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// Keeps the events that a command schedules and calls their subscribers once the command is done.
	/// </summary>
	public class ScheduledActionCaller
	{
		public static readonly ScheduledActionCaller Default = new ScheduledActionCaller();

		private readonly List<Action> _scheduled = new List<Action>();

		public void Schedule(Action call)
		{
			_scheduled.Add(call);
		}

		public void CallScheduled()
		{
			while (_scheduled.Count > 0)
			{
				var calls = _scheduled.ToArray();
				_scheduled.Clear();
				foreach (var call in calls)
					call();
			}
		}
	}
}
