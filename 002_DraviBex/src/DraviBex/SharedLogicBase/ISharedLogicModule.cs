using System;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// What SharedLogicDefault does with every module, whatever its state type.
	/// </summary>
	public interface ISharedLogicModule
	{
		void MakeDefaultState();
		int MakeDefaultStatePriority { get; }
		byte[] SerializedState { get; set; }
		DateTime CommandTimestamp { set; }
	}
}
