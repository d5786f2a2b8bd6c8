// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list shared by UnityEvent and UnityEvent<T0>.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> _listeners = new List<Delegate>();

		public void RemoveAllListeners()
		{
			_listeners.Clear();
		}

		internal void Add(Delegate listener)
		{
			_listeners.Add(listener);
		}

		internal void Remove(Delegate listener)
		{
			_listeners.RemoveAll(existing => existing.Equals(listener));
		}

		// The listeners as they were when Invoke began: one added or removed during the call changes the next one.
		internal Delegate[] Listeners()
		{
			return _listeners.ToArray();
		}
	}
}
