// Stand-in for Unity Ads' UnityEngine.Advertisements.Advertisement: shows ads from the StandInAdNetwork, which reports every ad as not watched.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		// Every placement has an ad ready to show.
		public static bool IsReady(string placementId)
		{
			return true;
		}

		// Nothing to fetch: every placement is ready.
		public static void Load(string placementId)
		{
		}

		public static void Show(string placementId)
		{
			Show(placementId, null);
		}

		// The result comes on the next frame, as a real ad's does once it is closed.
		public static void Show(string placementId, ShowOptions showOptions)
		{
			HeadlessPlayer.Post(() =>
			{
				ShowResult result = StandInAdNetwork.AdsWatched ? ShowResult.Finished : ShowResult.Skipped;
				if (showOptions != null && showOptions.resultCallback != null)
				{
					showOptions.resultCallback(result);
				}
			});
		}
	}
}
