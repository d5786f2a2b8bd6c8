/*
 * Persisted king chest progress under fixed MessagePack keys; the timestamp is a DateTime tick
 * count.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class KingChestState
	{
		[Key(0)]
		public int Stars;

		[Key(1)]
		public int CurrentChestOrderIndex;

		[Key(2)]
		public int CurrentLapInChestMap;

		[Key(3)]
		public long AddStarsAllowedTimeStamp;
	}
}
