// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, with the component look-ups Unity offers on it.
namespace UnityEngine
{
	public abstract class Component : Object
	{
		// Set when the component is attached; a component always belongs to exactly one GameObject.
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		// This object, then its ancestors, active ones only.
		public T GetComponentInParent<T>()
		{
			for (Transform current = owner.transform; current != null; current = current.parent)
			{
				GameObject gameObject = current.gameObject;
				if (!gameObject.activeInHierarchy)
				{
					continue;
				}
				T found = gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}
}
