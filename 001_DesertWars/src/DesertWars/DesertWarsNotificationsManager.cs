using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using S;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Collects the notifications the menus raise for the player (level up, new item, offers), oldest
	/// first.
	/// </summary>
	public class DesertWarsNotificationsManager {
		private readonly List<NotificationContainer> _notifications = new List<NotificationContainer>();

		public void AddNotification(NotificationContainer notification) {
			_notifications.Add(notification);
			Debug.Log("Notification " + notification.Type + " " + notification.ContentId);
		}

		public void AddNotification(NotificationType type, string contentId, int contentAmount) {
			AddNotification(new NotificationContainer {
				Type = type,
				ContentId = contentId,
				ContentAmount = contentAmount
			});
		}
	}
}
