// Part of the Unity stand-in (no Unity counterpart): the life-cycle calls (Awake, OnEnable ...) and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// The methods are found by name, of any access, as Unity does.
	internal static class Lifecycle
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, Methods> Cache = new Dictionary<Type, Methods>();

		internal sealed class Methods
		{
			internal MethodInfo Awake;
			internal MethodInfo OnEnable;
			internal MethodInfo Start;
			internal MethodInfo Update;
			internal MethodInfo LateUpdate;
			internal MethodInfo FixedUpdate;
			internal MethodInfo OnDisable;
			internal MethodInfo OnDestroy;
		}

		internal static Methods Of(MonoBehaviour behaviour)
		{
			Type type = behaviour.GetType();
			Methods methods;
			if (!Cache.TryGetValue(type, out methods))
			{
				methods = new Methods
				{
					Awake = FindMethod(type, "Awake"),
					OnEnable = FindMethod(type, "OnEnable"),
					Start = FindMethod(type, "Start"),
					Update = FindMethod(type, "Update"),
					LateUpdate = FindMethod(type, "LateUpdate"),
					FixedUpdate = FindMethod(type, "FixedUpdate"),
					OnDisable = FindMethod(type, "OnDisable"),
					OnDestroy = FindMethod(type, "OnDestroy")
				};
				Cache[type] = methods;
			}
			return methods;
		}

		// The most derived parameterless instance method of that name, of any access.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
			{
				MethodInfo method = current.GetMethod(name, Declared, null, Type.EmptyTypes, null);
				if (method != null)
				{
					return method;
				}
			}
			return null;
		}

		// Calls the method; an exception is logged and the caller goes on, as in Unity.
		internal static object Invoke(MonoBehaviour behaviour, MethodInfo method)
		{
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(behaviour, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// A component was just added: its blank placeholders, then (on a live object active in the
		// hierarchy) Awake and OnEnable; an inactive object's components wake when it is activated.
		internal static void Added(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour is null)
			{
				return;
			}
			Placeholders.Fill(behaviour);
			if (!behaviour.gameObject.template && behaviour.gameObject.activeInHierarchy)
			{
				Wake(behaviour);
			}
		}

		internal static void Wake(MonoBehaviour behaviour)
		{
			if (behaviour.awoken || behaviour.destroyed)
			{
				return;
			}
			behaviour.awoken = true;
			Invoke(behaviour, Of(behaviour).Awake);
			Refresh(behaviour);
		}

		// Calls OnEnable or OnDisable when the behaviour's enabled-and-active state has changed;
		// an object no longer active in the hierarchy loses its coroutines.
		internal static void Refresh(MonoBehaviour behaviour)
		{
			GameObject gameObject = behaviour.gameObject;
			bool active = gameObject.activeInHierarchy;
			if (!active)
			{
				behaviour.StopAllCoroutines();
			}
			bool shouldBeEnabled = behaviour.awoken && !behaviour.destroyed && !gameObject.template && behaviour.enabledFlag && active;
			if (shouldBeEnabled == behaviour.enabledState)
			{
				return;
			}
			behaviour.enabledState = shouldBeEnabled;
			Invoke(behaviour, shouldBeEnabled ? Of(behaviour).OnEnable : Of(behaviour).OnDisable);
		}

		internal static void RefreshTree(GameObject root)
		{
			foreach (GameObject gameObject in root.Walk(true))
			{
				foreach (Component component in gameObject.ComponentsSnapshot())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour is not null && !behaviour.destroyed && ReferenceEquals(behaviour.gameObject, gameObject))
					{
						if (!behaviour.awoken && !gameObject.template && gameObject.activeInHierarchy)
						{
							Wake(behaviour);
						}
						Refresh(behaviour);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (gameObject is not null)
			{
				DestroyObject(gameObject);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component component = obj as Component;
			if (component is not null)
			{
				DestroyComponent(component);
				return;
			}
			obj.destroyed = true;
		}

		// OnDisable on everything below, then OnDestroy on whatever had its Awake; then all of it is gone.
		private static void DestroyObject(GameObject root)
		{
			if (root.destroyed || root.dying)
			{
				return;
			}
			List<GameObject> all = root.Walk(true);
			foreach (GameObject gameObject in all)
			{
				gameObject.dying = true;
			}
			foreach (GameObject gameObject in all)
			{
				foreach (Component component in gameObject.ComponentsSnapshot())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour is not null)
					{
						Disable(behaviour);
					}
				}
			}
			foreach (GameObject gameObject in all)
			{
				foreach (Component component in gameObject.ComponentsSnapshot())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour is not null && behaviour.awoken && !behaviour.destroyed)
					{
						Invoke(behaviour, Of(behaviour).OnDestroy);
					}
				}
			}
			foreach (GameObject gameObject in all)
			{
				foreach (Component component in gameObject.components)
				{
					component.destroyed = true;
				}
				gameObject.destroyed = true;
			}
			Transform transform = root.transform;
			transform.parentTransform?.children.Remove(transform);
			transform.parentTransform = null;
		}

		private static void DestroyComponent(Component component)
		{
			if (component.destroyed)
			{
				return;
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour is not null)
			{
				Disable(behaviour);
				if (behaviour.awoken)
				{
					Invoke(behaviour, Of(behaviour).OnDestroy);
				}
			}
			component.gameObject.components.Remove(component);
			component.destroyed = true;
		}

		private static void Disable(MonoBehaviour behaviour)
		{
			behaviour.StopAllCoroutines();
			if (behaviour.enabledState)
			{
				behaviour.enabledState = false;
				Invoke(behaviour, Of(behaviour).OnDisable);
			}
		}
	}
}
