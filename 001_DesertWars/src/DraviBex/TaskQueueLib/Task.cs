using System;

namespace DraviBex.TaskQueueLib {
	/// <summary>
	/// One step of a TaskQueue. Run does the step and calls OnComplete with the task when it is
	/// done, at once or later (after a coroutine, a load ...).
	/// </summary>
	public abstract class Task {
		public Action<Task> OnComplete;

		public abstract void Run();
	}
}
