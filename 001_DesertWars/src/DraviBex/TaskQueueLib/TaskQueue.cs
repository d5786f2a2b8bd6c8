using System;
using System.Collections.Generic;

namespace DraviBex.TaskQueueLib {
	/// <summary>
	/// Runs its tasks one after another, in the order they were added: each starts when the one
	/// before it has completed. OnQueueComplete is called once the last one completes.
	/// </summary>
	public class TaskQueue {
		private readonly Queue<Task> _tasks = new Queue<Task>();
		private bool _isRunning;
		private Task _current;

		public Action OnQueueComplete;

		public void AddTask(Task task) {
			_tasks.Enqueue(task);
		}

		public void RunQueue() {
			if (_isRunning) {
				return;
			}
			_isRunning = true;
			RunNext();
		}

		private void RunNext() {
			if (_tasks.Count == 0) {
				_current = null;
				_isRunning = false;
				if (OnQueueComplete != null) {
					OnQueueComplete();
				}
				return;
			}
			_current = _tasks.Dequeue();
			_current.OnComplete = OnTaskComplete;
			_current.Run();
		}

		/// <summary>
		/// A task that reports completion more than once moves the queue on only the first time.
		/// </summary>
		private void OnTaskComplete(Task task) {
			if (task != _current) {
				return;
			}
			_current = null;
			RunNext();
		}
	}
}
