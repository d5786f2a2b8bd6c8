using MessagePack;

namespace S
{
	/// <summary>
	/// A quest the player has: its progress, whether its reward is claimed and, for a claimed
	/// regular quest, when (in ticks) it was claimed, which starts its cooldown.
	/// </summary>
	[MessagePackObject(keyAsPropertyName: false)]
	public class QuestState
	{
		[Key(0)]
		public string Id;

		[Key(1)]
		public int Completed;

		[Key(2)]
		public bool RevenueUsed;

		[Key(3)]
		public long Timestamp;

		public QuestState Copy()
		{
			return MemberwiseClone() as QuestState;
		}
	}
}
