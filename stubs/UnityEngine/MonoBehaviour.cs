// Stand-in for Unity's UnityEngine.MonoBehaviour: a script component; the player calls its Awake, OnEnable, Start, Update ... and runs its coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class MonoBehaviour : Behaviour
	{
		// Life-cycle state kept by Lifecycle and HeadlessPlayer.
		internal bool awoken;
		internal bool started;
		internal bool enabledState;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		// Runs the routine up to its first yield now, then on each frame after Update until it ends.
		// Returns null (and logs) when the object is inactive, as Unity does.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new System.NullReferenceException("routine is null");
			}
			if (destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			coroutines.Add(coroutine);
			HeadlessPlayer.AddCoroutine(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.routine == routine)
				{
					coroutine.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				coroutine.Stop();
			}
		}
	}
}
