using System;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// A module of the shared logic: its state is saved in the player's profile, its [SharedCommand]
	/// methods change it.
	/// </summary>
	public abstract class SharedLogicModule<TState> : ISharedLogicModule where TState : new()
	{
		/// <summary>
		/// One caller for every module, so that the events of a command are called in the order
		/// they were scheduled.
		/// </summary>
		protected static ScheduledActionCaller ScheduledActionCaller
		{
			get { return ScheduledActionCaller.Default; }
		}

		protected TState State { get; set; }

		/// <summary>
		/// When the command being run was issued.
		/// </summary>
		protected DateTime CommandTimestamp { get; private set; }

		DateTime ISharedLogicModule.CommandTimestamp
		{
			set { CommandTimestamp = value; }
		}

		public virtual void MakeDefaultState()
		{
			State = new TState();
		}

		/// <summary>
		/// Modules with a higher priority make their default state first.
		/// </summary>
		public virtual int MakeDefaultStatePriority
		{
			get { return 0; }
		}

		public virtual byte[] SerializedState
		{
			get { return Serializer.Serialize(State); }
			set { State = Serializer.Deserialize<TState>(value); }
		}
	}
}
