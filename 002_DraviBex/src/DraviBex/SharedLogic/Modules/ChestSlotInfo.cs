using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A chest slot; a struct, so that the slots array is changed in place.
	/// </summary>
	[MessagePackObject]
	public struct ChestSlotInfo
	{
		[Key(0)]
		public bool HasChest;

		[Key(1)]
		public bool IsOpening;

		[Key(2)]
		public string ChestTag;

		[Key(3)]
		public long OpenEndTimeStamp;
	}
}
