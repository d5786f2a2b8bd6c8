// Stand-in for Unity's UnityEngine.Coroutine: a running coroutine, stepped by HeadlessPlayer each frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;

		// The routine and the enumerators it is waiting on (a nested IEnumerator or a CustomYieldInstruction), innermost on top.
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private int _resumeFrame;
		private double _resumeTime = double.MinValue;
		private Coroutine _waitCoroutine;
		private AsyncOperation _waitOperation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			_stack.Push(routine);
		}

		internal bool done { get; private set; }

		internal bool Ready
		{
			get
			{
				return !done
					&& Time.frameCount >= _resumeFrame
					&& Time.timeAsDouble >= _resumeTime - Time.Tolerance
					&& (_waitCoroutine == null || _waitCoroutine.done)
					&& (_waitOperation == null || _waitOperation.isDone);
			}
		}

		internal void Stop()
		{
			if (done)
			{
				return;
			}
			done = true;
			_stack.Clear();
			owner.coroutines.Remove(this);
		}

		// Runs the routine until it yields something to wait for, or ends.
		internal void Step()
		{
			_waitCoroutine = null;
			_waitOperation = null;
			_resumeTime = double.MinValue;
			while (!done)
			{
				if (_stack.Count == 0)
				{
					Stop();
					return;
				}
				IEnumerator top = _stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					// A nested routine has ended: the one that waited on it goes on at once.
					_stack.Pop();
					continue;
				}
				if (top is CustomYieldInstruction)
				{
					WaitFrame();
					return;
				}
				object yielded = top.Current;
				IEnumerator nested = yielded as IEnumerator;
				if (nested != null)
				{
					_stack.Push(nested);
					continue;
				}
				WaitFrame();
				if (yielded is WaitForSeconds)
				{
					_resumeTime = Time.timeAsDouble + ((WaitForSeconds)yielded).seconds;
				}
				else if (yielded is Coroutine)
				{
					_waitCoroutine = (Coroutine)yielded;
				}
				else if (yielded is AsyncOperation)
				{
					_waitOperation = (AsyncOperation)yielded;
				}
				return;
			}
		}

		// The next frame: the one after the current, or between frames the one about to run.
		private void WaitFrame()
		{
			_resumeFrame = HeadlessPlayer.InFrame ? Time.frameCount + 1 : Time.frameCount;
		}
	}
}
