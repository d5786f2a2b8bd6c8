using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityDI
{
	/// <summary>
	/// Holds instances by type and injects them into [Dependency] fields.
	/// </summary>
	public class Container
	{
		private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

		public Container RegisterInstance<T>(T instance)
		{
			return RegisterInstance(typeof(T), instance);
		}

		public Container RegisterInstance(Type type, object instance)
		{
			_instances[type] = instance;
			return this;
		}

		/// <summary>
		/// What is registered under the type; the game registers nothing under a name, so a named
		/// resolve finds nothing.
		/// </summary>
		public T Resolve<T>(string name = null)
		{
			return name == null ? (T)Resolve(typeof(T)) : default(T);
		}

		public object Resolve(Type type)
		{
			object instance;
			return _instances.TryGetValue(type, out instance) ? instance : null;
		}

		/// <summary>
		/// Fills every [Dependency] field of the object, private and inherited ones
		/// included, whose type is registered. Others keep their value.
		/// </summary>
		public T BuildUp<T>(T target)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(flags))
				{
					object instance;
					if (field.IsDefined(typeof(DependencyAttribute), true) && _instances.TryGetValue(field.FieldType, out instance))
						field.SetValue(target, instance);
				}
			}
			return target;
		}
	}
}
