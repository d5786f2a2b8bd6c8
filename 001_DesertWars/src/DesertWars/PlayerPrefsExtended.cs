using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Flags kept in the player's prefs as 0 and 1.
	/// </summary>
	public static class PlayerPrefsExtended {
		public static bool GetBool(string key, bool defaultValue = false) {
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetBool(string key, bool value) {
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
	}
}
