// Part of the Unity Ads stand-in (no Unity counterpart): the ad network, which reports every ad as not watched.
namespace UnityEngine.Advertisements
{
	// An ad ends Skipped: no reward is given for it unless a test's own call sets AdsWatched.
	public static class StandInAdNetwork
	{
		// Only a test sets this; ads stay not watched otherwise.
		public static bool AdsWatched { get; set; }
	}
}
