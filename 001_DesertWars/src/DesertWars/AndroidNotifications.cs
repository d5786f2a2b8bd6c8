using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Local notifications of the device. There is no device notification service in this build:
	/// a notification is written to the log.
	/// </summary>
	public class AndroidNotifications {
		/// <summary>
		/// Schedules the notification id to show after delayMs milliseconds.
		/// </summary>
		public void SendNotification(int id, string title, string text, int delayMs) {
			Debug.Log("Notification " + id + " in " + delayMs + " ms: " + title + " - " + text);
		}
	}
}
