using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityDI;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// The player's shared logic: creates every module of the game, injects the definitions and the
	/// other modules into it, restores its state from the profile and runs the commands.
	/// </summary>
	public abstract class SharedLogicDefault<TDefs>
	{
		private readonly List<ISharedLogicModule> _modules = new List<ISharedLogicModule>();
		private readonly MethodInfo _processAutoCommand;

		public Container Container { get; private set; }

		public TDefs Defs { get; private set; }

		protected SharedLogicDefault(S.UserProfile profile, TDefs defs)
		{
			Defs = defs;
			Container = new Container();
			_processAutoCommand = GetType().GetMethod("ProcessAutoCommand", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

			// Each list and dictionary of the definitions is injected under its own type.
			const BindingFlags publicMembers = BindingFlags.Instance | BindingFlags.Public;
			foreach (var field in typeof(TDefs).GetFields(publicMembers))
				RegisterDefs(field.FieldType, field.GetValue(defs));
			foreach (var property in typeof(TDefs).GetProperties(publicMembers).Where(p => p.GetIndexParameters().Length == 0))
				RegisterDefs(property.PropertyType, property.GetValue(defs));

			// Every module of the game, the most derived only, found under its own type and its bases.
			var moduleTypes = GetType().Assembly.GetTypes()
				.Where(t => !t.IsAbstract && typeof(ISharedLogicModule).IsAssignableFrom(t))
				.ToList();
			foreach (var type in moduleTypes.Where(t => !moduleTypes.Any(other => other != t && t.IsAssignableFrom(other))))
			{
				var module = (ISharedLogicModule)Activator.CreateInstance(type, true);
				_modules.Add(module);
				for (var baseType = type; baseType != null && !IsModuleBase(baseType); baseType = baseType.BaseType)
					Container.RegisterInstance(baseType, module);
			}

			foreach (var module in _modules)
				Container.BuildUp(module);

			byte[] savedState = null;
			foreach (var module in _modules.OrderByDescending(m => m.MakeDefaultStatePriority))
			{
				if (profile != null && profile.ModuleStates != null && profile.ModuleStates.TryGetValue(module.GetType().Name, out savedState))
					module.SerializedState = savedState;
				else
					module.MakeDefaultState();
			}
		}

		private static bool IsModuleBase(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(SharedLogicModule<>);
		}

		private void RegisterDefs(Type type, object value)
		{
			if (value != null)
				Container.RegisterInstance(type, value);
		}

		public virtual string PlayerName
		{
			get { return null; }
		}

		public T GetModule<T>()
		{
			return Container.Resolve<T>();
		}

		/// <summary>
		/// The saved state of every module.
		/// </summary>
		public S.UserProfile UserProfile
		{
			get
			{
				return new S.UserProfile
				{
					ModuleStates = _modules.ToDictionary(m => m.GetType().Name, m => m.SerializedState)
				};
			}
		}

		/// <summary>
		/// Runs a command issued at the given time and returns its result; the events it scheduled
		/// are called after it.
		/// </summary>
		public T ProcessCommand<T>(S.CommandContainer command, DateTime timestamp)
		{
			foreach (var module in _modules)
				module.CommandTimestamp = timestamp;

			T result;
			try
			{
				result = (T)_processAutoCommand.MakeGenericMethod(typeof(T)).Invoke(this, new object[] { command });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			ScheduledActionCaller.Default.CallScheduled();
			return result;
		}
	}
}
