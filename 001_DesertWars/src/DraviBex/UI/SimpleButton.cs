using UnityEngine;

namespace DraviBex.UI {
	/// <summary>
	/// A plain button with a notification mark.
	/// </summary>
	public class SimpleButton : MonoBehaviour {
		[SerializeField]
		private GameObject _notification;

		public void ShowNotification(bool show) {
			_notification.SetActiveFast(show);
		}
	}
}
