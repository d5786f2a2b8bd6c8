// Stand-in for Forge3D's F3DPool: keeps made copies of effect prefabs and hands them out again instead of making new ones.
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
	public class F3DPool
	{
		private readonly Dictionary<Transform, List<Transform>> _free = new Dictionary<Transform, List<Transform>>();
		private readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();

		// Makes one more copy of the prefab ready for later spawns.
		public void IncrementItemsCount(Transform prefab)
		{
			if (prefab == null)
			{
				return;
			}
			Transform item = Make(prefab);
			item.gameObject.SetActive(false);
			Free(prefab).Add(item);
		}

		// A copy of the prefab at the position and rotation, active; null for no prefab.
		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
		{
			if (prefab == null)
			{
				return null;
			}
			List<Transform> free = Free(prefab);
			free.RemoveAll(t => t == null);
			Transform item;
			if (free.Count > 0)
			{
				item = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			}
			else
			{
				item = Make(prefab);
			}
			item.position = position;
			item.rotation = rotation;
			item.gameObject.SetActive(true);
			item.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return item;
		}

		public void Despawn(Transform item)
		{
			Transform prefab;
			if (item == null || !_prefabOf.TryGetValue(item, out prefab))
			{
				return;
			}
			item.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			item.gameObject.SetActive(false);
			if (!Free(prefab).Contains(item))
			{
				Free(prefab).Add(item);
			}
		}

		private Transform Make(Transform prefab)
		{
			Transform item = Object.Instantiate(prefab);
			_prefabOf[item] = prefab;
			return item;
		}

		private List<Transform> Free(Transform prefab)
		{
			List<Transform> free;
			if (!_free.TryGetValue(prefab, out free))
			{
				free = new List<Transform>();
				_free[prefab] = free;
			}
			return free;
		}
	}
}
