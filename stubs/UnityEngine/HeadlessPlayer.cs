// Part of the Unity stand-in (no Unity counterpart): the frame loop that the Unity player runs, driven by the host program.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class HeadlessPlayer
	{
		// Live (non-prefab) objects and behaviours, in creation order; destroyed ones are dropped at the end of each frame.
		private static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		private static readonly List<Object> PendingDestroys = new List<Object>();
		private static readonly List<Action> Posted = new List<Action>();
		private static int _suspended;

		// Runs once a frame after LateUpdate: the tweens hook in here.
		public static event Action OnFrame;

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		// The live root objects of the loaded scenes and the DontDestroyOnLoad ones, in creation order.
		public static IEnumerable<GameObject> Roots
		{
			get
			{
				List<GameObject> roots = new List<GameObject>();
				foreach (GameObject gameObject in LiveObjects())
				{
					if (gameObject.transform.parentTransform is null)
					{
						roots.Add(gameObject);
					}
				}
				return roots;
			}
		}

		// One frame: pending scene operations, pending Starts, FixedUpdate, Update, coroutines, LateUpdate,
		// the OnFrame hook, end-of-frame destroys; then time advances one step.
		public static void Frame()
		{
			InFrame = true;
			try
			{
				RunFrame();
			}
			finally
			{
				InFrame = false;
			}
			Time.Advance();
		}

		private static void RunFrame()
		{
			RunPosted();
			RunStarts();
			RunEach(methods => methods.FixedUpdate);
			RunEach(methods => methods.Update);
			RunCoroutines();
			RunEach(methods => methods.LateUpdate);
			RunOnFrame();
			RunDestroys();
			Objects.RemoveAll(gameObject => gameObject.destroyed);
			Behaviours.RemoveAll(behaviour => behaviour.destroyed);
		}

		// Runs frames until that much scaled game time has passed (while time stands still, that much unscaled time).
		public static void Advance(float seconds)
		{
			double scaledEnd = Time.timeAsDouble + seconds;
			float unscaledStart = Time.unscaledTime;
			while (Time.timeAsDouble < scaledEnd - Time.Tolerance)
			{
				if (Time.timeScale == 0f && Time.unscaledTime - unscaledStart >= seconds - Time.Tolerance)
				{
					return;
				}
				Frame();
			}
		}

		internal static bool InFrame { get; private set; }

		internal static bool Suspended
		{
			get { return _suspended > 0; }
		}

		// While suspended, new objects are prefab templates: no scene, no life cycle.
		internal static void Suspend()
		{
			_suspended++;
		}

		internal static void Resume()
		{
			_suspended--;
		}

		internal static void Register(GameObject gameObject)
		{
			Objects.Add(gameObject);
			gameObject.sceneHandle = SceneManagement.SceneManager.HandleForNewObject();
		}

		internal static void Register(MonoBehaviour behaviour)
		{
			Behaviours.Add(behaviour);
		}

		internal static void AddCoroutine(Coroutine coroutine)
		{
			Coroutines.Add(coroutine);
		}

		internal static void QueueDestroy(Object obj)
		{
			PendingDestroys.Add(obj);
		}

		// Runs the action at the start of the next frame.
		internal static void Post(Action action)
		{
			Posted.Add(action);
		}

		internal static GameObject[] LiveObjects()
		{
			return Objects.FindAll(gameObject => !gameObject.destroyed && !gameObject.dying).ToArray();
		}

		private static void RunPosted()
		{
			Action[] actions = Posted.ToArray();
			Posted.Clear();
			foreach (Action action in actions)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour behaviour in Behaviours.ToArray())
			{
				if (behaviour.started || !behaviour.enabledState || behaviour.destroyed)
				{
					continue;
				}
				behaviour.started = true;
				IEnumerator routine = Lifecycle.Invoke(behaviour, Lifecycle.Of(behaviour).Start) as IEnumerator;
				if (routine != null && !behaviour.destroyed)
				{
					behaviour.StartCoroutine(routine);
				}
			}
		}

		private static void RunEach(Func<Lifecycle.Methods, System.Reflection.MethodInfo> select)
		{
			foreach (MonoBehaviour behaviour in Behaviours.ToArray())
			{
				if (behaviour.started && behaviour.enabledState && !behaviour.destroyed)
				{
					Lifecycle.Invoke(behaviour, select(Lifecycle.Of(behaviour)));
				}
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine coroutine in Coroutines.ToArray())
			{
				if (coroutine.done)
				{
					continue;
				}
				MonoBehaviour owner = coroutine.owner;
				if (owner.destroyed || !owner.gameObject.activeInHierarchy)
				{
					coroutine.Stop();
				}
				else if (coroutine.Ready)
				{
					coroutine.Step();
				}
			}
			Coroutines.RemoveAll(coroutine => coroutine.done);
		}

		private static void RunOnFrame()
		{
			if (OnFrame == null)
			{
				return;
			}
			foreach (Action handler in OnFrame.GetInvocationList())
			{
				try
				{
					handler();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// Destroys asked for during the destroys themselves (in OnDestroy) happen in the same frame.
		private static void RunDestroys()
		{
			while (PendingDestroys.Count > 0)
			{
				Object[] pending = PendingDestroys.ToArray();
				PendingDestroys.Clear();
				foreach (Object obj in pending)
				{
					if (!Object.IsNull(obj))
					{
						Lifecycle.DestroyNow(obj);
					}
				}
			}
		}
	}
}
