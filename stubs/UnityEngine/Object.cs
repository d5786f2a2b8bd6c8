// Stand-in for Unity's UnityEngine.Object: names, Unity's null semantics for destroyed objects, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int _nextId;

		private int _id = ++_nextId;
		private string _name;

		// Set once the object is destroyed; from then on it compares equal to null.
		internal bool destroyed;

		public string name
		{
			get
			{
				Component component = this as Component;
				if (component != null && component.gameObject is not null)
				{
					return component.gameObject.name;
				}
				return _name;
			}
			set
			{
				Component component = this as Component;
				if (component != null && component.gameObject is not null)
				{
					component.gameObject.name = value;
					return;
				}
				_name = value;
			}
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			Object otherObject = other as Object;
			if (otherObject is null && other != null)
			{
				return false;
			}
			return this == otherObject;
		}

		public override int GetHashCode()
		{
			return _id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, false, false);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, false, false);
		}

		// Unity's Instantiate(original, parent) keeps the original's local position under the new parent.
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, false, true);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, worldPositionStays, true);
		}

		// Takes effect at the end of the current frame (HeadlessPlayer.Frame).
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				HeadlessPlayer.QueueDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				Lifecycle.DestroyNow(obj);
			}
		}

		// Moves the object's root out of its scene, so that no scene load or unload destroys it.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(gameObject))
			{
				gameObject.transform.root.gameObject.SetScene(SceneManagement.SceneManager.DontDestroyOnLoadHandle);
			}
		}

		// The first live object of that type on an active GameObject of a loaded scene (prefabs excluded).
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T found in Find<T>())
			{
				return found;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(Find<T>()).ToArray();
		}

		private static IEnumerable<T> Find<T>() where T : Object
		{
			foreach (GameObject gameObject in HeadlessPlayer.LiveObjects())
			{
				if (!gameObject.activeInHierarchy)
				{
					continue;
				}
				T self = gameObject as T;
				if (self != null)
				{
					yield return self;
				}
				foreach (Component component in gameObject.ComponentsSnapshot())
				{
					T found = component as T;
					if (found != null)
					{
						yield return found;
					}
				}
			}
		}

		// A copy of a non-scene object (a material, a sprite ...): a field-by-field copy with a new identity.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.ResetIdentity();
			return copy;
		}

		private void ResetIdentity()
		{
			_id = ++_nextId;
			destroyed = false;
		}

		internal static bool IsNull(Object obj)
		{
			return obj is null || obj.destroyed;
		}
	}
}
