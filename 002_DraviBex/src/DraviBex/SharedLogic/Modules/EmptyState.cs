using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The state of a module that keeps none.
	/// </summary>
	[MessagePackObject]
	public class EmptyState
	{
	}
}
