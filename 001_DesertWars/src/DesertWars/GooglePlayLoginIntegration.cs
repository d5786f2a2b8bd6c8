using System;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The player's sign-in to Google Play Games (Game Center on iOS), through Unity's social
	/// platform; signing out forgets the sign-in, as that platform has no sign-out.
	/// </summary>
	public class GooglePlayLoginIntegration {
		public event Action OnStateChanged;

		public bool LoggedIn { get; private set; }

		/// <summary>
		/// Signs in; with interactive set the service may ask the player. The state is reported to
		/// OnStateChanged once the service has answered.
		/// </summary>
		public void Login(bool interactive) {
			Social.localUser.Authenticate(success => {
				LoggedIn = success;
				StateChanged();
			});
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
