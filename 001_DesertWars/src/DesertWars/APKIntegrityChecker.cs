using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Whether this copy of the game may be matched with other players: on an Android device the
	/// package must have been installed by Google Play. Where that cannot be checked (any other
	/// build, this one included) the check does not pass. The answer is worked out once.
	/// </summary>
	public static class APKIntegrityChecker {
		private const string PlayStoreInstaller = "com.android.vending";

		private static bool? _canPlayWithOthers;

		public static bool CanPlayWithOthers() {
			if (_canPlayWithOthers == null) {
				_canPlayWithOthers = IsInstalledFromPlayStore();
				if (!_canPlayWithOthers.Value) {
					Debug.LogWarning("APK integrity not confirmed: playing apart from others");
				}
			}
			return _canPlayWithOthers.Value;
		}

		private static bool IsInstalledFromPlayStore() {
#if UNITY_ANDROID && !UNITY_EDITOR
			using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var packageManager = activity.Call<AndroidJavaObject>("getPackageManager")) {
				var installer = packageManager.Call<string>("getInstallerPackageName", activity.Call<string>("getPackageName"));
				return installer == PlayStoreInstaller;
			}
#else
			return false;
#endif
		}
	}
}
