using DraviBex.SharedLogicBase;
using S;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The player's pending notifications, oldest first.
	/// </summary>
	public class NotificationModule : SharedLogicModule<NotificationModuleState>
	{
		[SharedCommand]
		internal void AddNotification(NotificationContainer notification)
		{
			State.Notifications.Add(notification);
		}

		/// <summary>
		/// Removes the oldest notification.
		/// </summary>
		[SharedCommand]
		internal void RemoveNotification()
		{
			if (State.Notifications.Count > 0)
				State.Notifications.RemoveAt(0);
		}
	}
}
