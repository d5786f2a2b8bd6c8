/*
 * Module events whose subscribers run later, not during Schedule: Schedule captures the arguments
 * and queues a closure on the ScheduledActionCaller given to the constructor, and that caller's
 * CallScheduled invokes the subscribers. The five classes share one pattern and differ only in
 * taking zero to four arguments.
 */
using System;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// An event of a module: scheduled during a command, its subscribers are called after it.
	/// </summary>
	public class ScheduledAction
	{
		private readonly ScheduledActionCaller _caller;
		/// <summary>
		/// Multicast delegate, null while nobody is subscribed; subscribing one action twice makes
		/// it run twice per call, and each Unsubscribe removes one copy.
		/// </summary>
		private Action _subscribers;

		public ScheduledAction(ScheduledActionCaller caller)
		{
			_caller = caller;
		}

		public void Subscribe(Action action)
		{
			_subscribers += action;
		}

		public void Unsubscribe(Action action)
		{
			_subscribers -= action;
		}

		public void Schedule()
		{
			// The closure reads _subscribers when CallScheduled runs it, not now: a handler
			// subscribed after Schedule but before that still gets the call, and one unsubscribed
			// by then does not. Each Schedule queues a separate call.
			_caller.Schedule(() =>
			{
				if (_subscribers != null)
					_subscribers();
			});
		}
	}

	public class ScheduledAction<T>
	{
		private readonly ScheduledActionCaller _caller;
		private Action<T> _subscribers;

		public ScheduledAction(ScheduledActionCaller caller)
		{
			_caller = caller;
		}

		public void Subscribe(Action<T> action)
		{
			_subscribers += action;
		}

		public void Unsubscribe(Action<T> action)
		{
			_subscribers -= action;
		}

		public void Schedule(T arg)
		{
			// arg is captured now; if it is a reference type, subscribers see any changes made to
			// the object before the queued call runs.
			_caller.Schedule(() =>
			{
				if (_subscribers != null)
					_subscribers(arg);
			});
		}
	}

	public class ScheduledAction<T1, T2>
	{
		private readonly ScheduledActionCaller _caller;
		private Action<T1, T2> _subscribers;

		public ScheduledAction(ScheduledActionCaller caller)
		{
			_caller = caller;
		}

		public void Subscribe(Action<T1, T2> action)
		{
			_subscribers += action;
		}

		public void Unsubscribe(Action<T1, T2> action)
		{
			_subscribers -= action;
		}

		public void Schedule(T1 arg1, T2 arg2)
		{
			_caller.Schedule(() =>
			{
				if (_subscribers != null)
					_subscribers(arg1, arg2);
			});
		}
	}

	public class ScheduledAction<T1, T2, T3>
	{
		private readonly ScheduledActionCaller _caller;
		private Action<T1, T2, T3> _subscribers;

		public ScheduledAction(ScheduledActionCaller caller)
		{
			_caller = caller;
		}

		public void Subscribe(Action<T1, T2, T3> action)
		{
			_subscribers += action;
		}

		public void Unsubscribe(Action<T1, T2, T3> action)
		{
			_subscribers -= action;
		}

		public void Schedule(T1 arg1, T2 arg2, T3 arg3)
		{
			_caller.Schedule(() =>
			{
				if (_subscribers != null)
					_subscribers(arg1, arg2, arg3);
			});
		}
	}

	public class ScheduledAction<T1, T2, T3, T4>
	{
		private readonly ScheduledActionCaller _caller;
		private Action<T1, T2, T3, T4> _subscribers;

		public ScheduledAction(ScheduledActionCaller caller)
		{
			_caller = caller;
		}

		public void Subscribe(Action<T1, T2, T3, T4> action)
		{
			_subscribers += action;
		}

		public void Unsubscribe(Action<T1, T2, T3, T4> action)
		{
			_subscribers -= action;
		}

		public void Schedule(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			_caller.Schedule(() =>
			{
				if (_subscribers != null)
					_subscribers(arg1, arg2, arg3, arg4);
			});
		}
	}
}
