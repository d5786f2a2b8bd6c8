// Part of the Unity stand-in (no Unity counterpart): blank placeholders for prefab content that is missing here.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Each null serialized field of a component whose type is a concrete Component gets a blank child object carrying one,
	// and a GameObject field a blank child; arrays, lists and other types stay as they are.
	internal static class Placeholders
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, List<FieldInfo>> Fields = new Dictionary<Type, List<FieldInfo>>();

		// The component types being filled, outermost first: a type met again inside itself stays null, so filling ends.
		private static readonly List<Type> Filling = new List<Type>();

		internal static void Fill(MonoBehaviour behaviour)
		{
			Type type = behaviour.GetType();
			Filling.Add(type);
			try
			{
				foreach (FieldInfo field in SerializedFields(type))
				{
					if (field.GetValue(behaviour) != null)
					{
						continue;
					}
					Type fieldType = field.FieldType;
					if (fieldType == typeof(GameObject))
					{
						field.SetValue(behaviour, CreateChild(behaviour, field.Name));
					}
					else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && !fieldType.ContainsGenericParameters && !Filling.Contains(fieldType))
					{
						GameObject child = CreateChild(behaviour, field.Name);
						field.SetValue(behaviour, fieldType == typeof(Transform) ? child.transform : child.AddComponent(fieldType));
					}
				}
			}
			finally
			{
				Filling.RemoveAt(Filling.Count - 1);
			}
		}

		// Public fields and [SerializeField] ones, not static, readonly or [NonSerialized], declared on the type and its bases up to MonoBehaviour.
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields;
			if (Fields.TryGetValue(type, out fields))
			{
				return fields;
			}
			fields = new List<FieldInfo>();
			for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
			{
				foreach (FieldInfo field in current.GetFields(Declared))
				{
					if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
					{
						fields.Add(field);
					}
				}
			}
			Fields[type] = fields;
			return fields;
		}

		private static GameObject CreateChild(MonoBehaviour behaviour, string name)
		{
			GameObject parent = behaviour.gameObject;
			GameObject child = new GameObject(name, parent.template, false);
			child.transform.SetParent(parent.transform, false);
			return child;
		}
	}
}
