// Part of the Unity stand-in (no Unity counterpart): Object.Instantiate, which clones a whole hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// New objects and new components of the same types, fields copied; references into the original hierarchy point at
	// the clones.
	internal static class Cloner
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, List<FieldInfo>> Fields = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool hasParent)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			bool template = HeadlessPlayer.Suspended || (hasParent && parent is not null && parent.gameObject.template);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> clones = new List<GameObject>();
			GameObject root = CloneTree(source, map, clones);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component component = pair.Key as Component;
				if (component is not null && !(component is Transform))
				{
					CopyFields(component, (Component)pair.Value, map);
				}
			}
			root.name = source.name + "(Clone)";

			// Place the clone before it goes live, so that it wakes up where it belongs.
			Vector3 position = source.transform.position;
			Quaternion rotation = source.transform.rotation;
			if (hasParent && parent is not null)
			{
				root.transform.SetParent(parent, false);
				if (worldPositionStays)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			}
			else
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			if (!template)
			{
				GoLive(clones, hasParent && parent is not null ? parent.gameObject.sceneHandle : (int?)null);
			}
			return map[original];
		}

		// New objects (as prefab templates, until they go live) and new components of the same types, not yet filled in.
		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> clones)
		{
			GameObject clone = new GameObject(source.name, true, source.transform is RectTransform);
			clone.transform.CopyLocalFrom(source.transform);
			clone.layer = source.layer;
			clone.tag = source.tag;
			clone.SetActive(source.activeSelf);
			map[source] = clone;
			map[source.transform] = clone.transform;
			clones.Add(clone);
			foreach (Component component in source.components)
			{
				if (component is Transform)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
				clone.Attach(copy);
				map[component] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childClone = CloneTree(child.gameObject, map, clones);
				childClone.transform.parentTransform = clone.transform;
				clone.transform.children.Add(childClone.transform);
			}
			return clone;
		}

		// The clones join the scene; each component gets its missing placeholders, Awake and OnEnable, as when added.
		private static void GoLive(List<GameObject> clones, int? sceneHandle)
		{
			foreach (GameObject clone in clones)
			{
				clone.template = false;
				HeadlessPlayer.Register(clone);
				if (sceneHandle.HasValue)
				{
					clone.sceneHandle = sceneHandle.Value;
				}
				foreach (Component component in clone.components)
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour is not null)
					{
						HeadlessPlayer.Register(behaviour);
					}
				}
			}
			foreach (GameObject clone in clones)
			{
				foreach (Component component in clone.ComponentsSnapshot())
				{
					if (component.destroyed)
					{
						continue;
					}
					(component as ISerializationCallbackReceiver)?.OnAfterDeserialize();
					Lifecycle.Added(component);
				}
			}
		}

		private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			Behaviour sourceBehaviour = source as Behaviour;
			if (sourceBehaviour is not null)
			{
				((Behaviour)copy).enabledFlag = sourceBehaviour.enabledFlag;
			}
			foreach (FieldInfo field in CopiedFields(source.GetType()))
			{
				// An object of a plain class that a private unserialized field got when the copy was constructed
				// stays the copy's own, as in Unity: no two clones share one.
				if (IsUnserializedObject(field) && field.GetValue(copy) != null)
				{
					continue;
				}
				field.SetValue(copy, Remap(field.GetValue(source), map));
			}
		}

		// Instance fields below the stand-in's base classes, except delegates (events), readonly and [NonSerialized]
		// ones, and generic collections other than List<T> (dictionaries, sets ...), which Unity does not serialize:
		// these keep the values the new instance was constructed with (Unity never copies them either).
		private static List<FieldInfo> CopiedFields(Type type)
		{
			List<FieldInfo> fields;
			if (Fields.TryGetValue(type, out fields))
			{
				return fields;
			}
			fields = new List<FieldInfo>();
			for (Type current = type; current != typeof(MonoBehaviour) && current != typeof(Behaviour) && current != typeof(Component); current = current.BaseType)
			{
				foreach (FieldInfo field in current.GetFields(Declared))
				{
					if (!field.IsNotSerialized && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType) && !IsUnserializedCollection(field.FieldType))
					{
						fields.Add(field);
					}
				}
			}
			Fields[type] = fields;
			return fields;
		}

		private static bool IsUnserializedObject(FieldInfo field)
		{
			Type type = field.FieldType;
			return !field.IsPublic && !field.IsDefined(typeof(SerializeField), true) && type.IsClass && type != typeof(string)
				&& !typeof(Object).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type);
		}

		private static bool IsUnserializedCollection(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() != typeof(List<>) && typeof(IEnumerable).IsAssignableFrom(type);
		}

		// Objects of the original hierarchy become their clones; arrays and lists are copied (their elements remapped);
		// a UnityEvent starts empty, as runtime listeners are not copied; an object of a [Serializable] class of the
		// game's is copied field by field, as Unity serializes it; anything else is shared.
		private static object Remap(object value, Dictionary<Object, Object> map, int depth = 0)
		{
			Object obj = value as Object;
			if (obj is not null)
			{
				Object clone;
				return map.TryGetValue(obj, out clone) ? clone : value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(Remap(copy.GetValue(i), map), i);
					}
				}
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object element in (IList)value)
				{
					list.Add(element is Object ? Remap(element, map) : element);
				}
				return list;
			}
			if (value is Events.UnityEventBase)
			{
				return Activator.CreateInstance(value.GetType(), true);
			}
			if (value != null && depth < MaxSerializationDepth && IsSerializedClass(value.GetType()))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
				foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					field.SetValue(copy, field.IsPublic || field.IsDefined(typeof(SerializeField), true) ? Remap(field.GetValue(value), map, depth + 1) : field.GetValue(value));
				}
				return copy;
			}
			return value;
		}

		// Unity's serializer goes no deeper into nested serialized classes.
		private const int MaxSerializationDepth = 10;

		internal static bool IsSerializedClass(Type type)
		{
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
				&& !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type);
		}
	}
}
