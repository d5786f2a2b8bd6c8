/*
 * Builds a version label of "v. " plus the application version. On Android it also appends the
 * package versionCode, read through JNI, so version 1.2 with code 45 gives "v. 1.2.45". The result
 * is cached after the first call.
 */
using UnityEngine;

namespace DesertWars
{
	public static class BuildVersionHelper
	{
		private static string _cachedVersion;

		public static string GetBuildVersion()
		{
			if (!string.IsNullOrEmpty(_cachedVersion))
			{
				return _cachedVersion;
			}

			_cachedVersion = "v. ";
			_cachedVersion += Application.version + (Application.platform == RuntimePlatform.Android ? "." + GetAndroidCodeVersion() : string.Empty);
			
			return _cachedVersion;
		}

		private static int GetAndroidCodeVersion()
		{
			var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
			var packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			var packageName = activity.Call<string>("getPackageName");
			// Flags 0 asks the package manager for the basic package info only.
			var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
			return packageInfo.Get<int>("versionCode");
		}
	}
}
