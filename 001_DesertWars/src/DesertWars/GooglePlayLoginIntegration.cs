using System;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The player's sign-in to Google Play Games (Game Center on iOS). No sign-in service is reached
	/// from this build: a sign-in is refused and the player stays signed out.
	/// </summary>
	public class GooglePlayLoginIntegration {
		public event Action OnStateChanged;

		public bool LoggedIn { get; private set; }

		/// <summary>
		/// Signs in; with interactive set the service may ask the player. The state is reported to
		/// OnStateChanged once the service has answered.
		/// </summary>
		public void Login(bool interactive) {
			Debug.Log("Sign-in refused: no sign-in service");
			LoggedIn = false;
			StateChanged();
		}

		public void Logout() {
			LoggedIn = false;
			StateChanged();
		}

		private void StateChanged() {
			if (OnStateChanged != null) {
				OnStateChanged();
			}
		}
	}
}
