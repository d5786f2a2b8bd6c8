// Part of the Unity stand-in (no Unity counterpart): blank placeholders for prefab content that is missing here.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Each null serialized field of a component whose type is a concrete Component gets a blank child object carrying one,
	// and a GameObject field a blank child; a field of another serializable type (a string, an array, a list, an
	// AnimationCurve, a Gradient, an object of a [Serializable] class) an empty one, as Unity's serializer leaves none null.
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
					else if (!typeof(Object).IsAssignableFrom(fieldType))
					{
						field.SetValue(behaviour, EmptyValue(fieldType));
					}
				}
			}
			finally
			{
				Filling.RemoveAt(Filling.Count - 1);
			}
		}

		// An empty value of a serializable type, its own null serialized fields filled in turn; null for another type.
		private static object EmptyValue(Type type)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (!Cloner.IsSerializedClass(type) || type.IsAbstract || type.ContainsGenericParameters || Filling.Contains(type) || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}
			object value = Activator.CreateInstance(type);
			Filling.Add(type);
			try
			{
				foreach (FieldInfo field in SerializedFields(type))
				{
					if (field.GetValue(value) == null && !typeof(Object).IsAssignableFrom(field.FieldType))
					{
						field.SetValue(value, EmptyValue(field.FieldType));
					}
				}
			}
			finally
			{
				Filling.RemoveAt(Filling.Count - 1);
			}
			return value;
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
