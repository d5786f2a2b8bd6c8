// Part of the Unity Ads stand-in (no Unity counterpart): the ad network, which plays every ad to its end.
namespace UnityEngine.Advertisements
{
	// An ad ends Finished, so the code behind a rewarded ad runs; it ends Skipped only when a test's own call sets AdsSkipped.
	public static class StandInAdNetwork
	{
		// Only a test sets this; ads are watched to their end otherwise.
		public static bool AdsSkipped { get; set; }
	}
}
