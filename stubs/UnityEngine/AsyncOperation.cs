// Stand-in for Unity's UnityEngine.AsyncOperation: a scene load or unload (or asset unload) that completes on the next frame.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		private readonly Action _work;

		// The work runs at the start of the next frame; then the operation is done.
		internal AsyncOperation(Action work)
		{
			_work = work;
			HeadlessPlayer.Post(Complete);
		}

		public bool isDone { get; private set; }

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		private void Complete()
		{
			try
			{
				_work?.Invoke();
			}
			finally
			{
				isDone = true;
			}
		}
	}
}
