using MessagePack;

namespace S
{
	/// <summary>
	/// When (in ticks) the player may reroll a regular quest again.
	/// </summary>
	[MessagePackObject(keyAsPropertyName: false)]
	public class QuestStats
	{
		[Key(0)]
		public long NextRerollTime;
	}
}
