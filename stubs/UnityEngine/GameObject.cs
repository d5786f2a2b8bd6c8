// Stand-in for Unity's UnityEngine.GameObject: an object of a scene with its components, active state, tag and layer.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		private Transform _transform;
		private bool _activeSelf = true;
		private string _tag = "Untagged";

		// The transform first, then the other components in the order they were added.
		internal readonly List<Component> components = new List<Component>();

		// Part of a prefab (built while the life cycle is suspended): outside every scene, never updated.
		internal bool template;
		internal int sceneHandle;
		internal bool dying;

		// A new root object of the scene being loaded, or else of the active scene.
		public GameObject(string name)
			: this(name, HeadlessPlayer.Suspended, false)
		{
		}

		internal GameObject(string name, bool template, bool rectTransform)
		{
			this.name = name;
			this.template = template;
			_transform = rectTransform ? new RectTransform() : new Transform();
			_transform.owner = this;
			components.Add(_transform);
			if (!template)
			{
				HeadlessPlayer.Register(this);
			}
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		// Not in Unity's lists of the game's calls; the host sets tags on the objects its scenes carry.
		public string tag
		{
			get { return _tag; }
			set { _tag = value ?? "Untagged"; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform current = _transform; current is not null; current = current.parentTransform)
				{
					if (!current.gameObject._activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		// Calls OnEnable or OnDisable down the hierarchy when the object's activeInHierarchy changes.
		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (wasActive != activeInHierarchy)
			{
				Lifecycle.RefreshTree(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Adds the components that [RequireComponent] asks for first; on a live object the new component gets its
		// blank placeholders, Awake, and OnEnable when active and enabled.
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
			{
				throw new ArgumentException("AddComponent needs a Component type, not " + componentType);
			}
			if (componentType.IsAbstract)
			{
				Debug.LogError("Can't add component of abstract type '" + componentType.Name + "' to " + name);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
				{
					ReplaceTransform(new RectTransform());
				}
				return componentType.IsInstanceOfType(_transform) ? _transform : null;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				if (required.requiredType != null && FindComponent(required.requiredType) == null && !required.requiredType.IsAbstract)
				{
					AddComponent(required.requiredType);
				}
			}
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(componentType, true);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			Attach(component);
			Lifecycle.Added(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		// This object first, then its children depth-first; inactive objects only when asked.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject gameObject in Walk(includeInactive))
			{
				T found = gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (GameObject gameObject in Walk(includeInactive))
			{
				foreach (Component component in gameObject.components)
				{
					if (component is T)
					{
						found.Add((T)(object)component);
					}
				}
			}
			return found.ToArray();
		}

		// Calls the named method (no parameters, any access) on every MonoBehaviour of this active object and its active children.
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			foreach (GameObject gameObject in Walk(false))
			{
				foreach (Component component in gameObject.ComponentsSnapshot())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour is not null && !behaviour.destroyed)
					{
						Lifecycle.Invoke(behaviour, Lifecycle.FindMethod(behaviour.GetType(), methodName));
					}
				}
			}
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		// Active live objects with that tag, in creation order.
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject gameObject in HeadlessPlayer.LiveObjects())
			{
				if (gameObject._tag == tag && gameObject.activeInHierarchy)
				{
					found.Add(gameObject);
				}
			}
			return found.ToArray();
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (!template && behaviour is not null)
			{
				HeadlessPlayer.Register(behaviour);
			}
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		internal Component[] ComponentsSnapshot()
		{
			return components.ToArray();
		}

		// This object and all below it, parents before children; inactive branches skipped unless asked.
		internal List<GameObject> Walk(bool includeInactive)
		{
			List<GameObject> result = new List<GameObject>();
			if (includeInactive || activeInHierarchy)
			{
				Collect(result, includeInactive);
			}
			return result;
		}

		private void Collect(List<GameObject> result, bool includeInactive)
		{
			result.Add(this);
			foreach (Transform child in _transform.children)
			{
				if (includeInactive || child.gameObject._activeSelf)
				{
					child.gameObject.Collect(result, includeInactive);
				}
			}
		}

		internal void SetScene(int handle)
		{
			foreach (GameObject gameObject in Walk(true))
			{
				gameObject.sceneHandle = handle;
			}
		}

		// Swaps the plain Transform for a RectTransform, keeping its place, local values and children.
		private void ReplaceTransform(RectTransform replacement)
		{
			Transform old = _transform;
			replacement.owner = this;
			replacement.CopyLocalFrom(old);
			replacement.parentTransform = old.parentTransform;
			if (old.parentTransform is not null)
			{
				List<Transform> siblings = old.parentTransform.children;
				siblings[siblings.IndexOf(old)] = replacement;
			}
			foreach (Transform child in old.children)
			{
				child.parentTransform = replacement;
				replacement.children.Add(child);
			}
			old.children.Clear();
			components[0] = replacement;
			_transform = replacement;
			old.destroyed = true;
		}
	}
}
