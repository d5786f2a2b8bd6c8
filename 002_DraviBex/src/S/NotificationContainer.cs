using DraviBex.SharedLogic.Modules;
using MessagePack;

namespace S
{
	/// <summary>
	/// A notification for the player: what it is about, its item and amount.
	/// </summary>
	[MessagePackObject(false)]
	public class NotificationContainer
	{
		[Key(0)]
		public NotificationType Type;

		[Key(1)]
		public string ContentId;

		[Key(2)]
		public int ContentAmount;

		[Key(3)]
		public bool ShowInTutorial;
	}
}
