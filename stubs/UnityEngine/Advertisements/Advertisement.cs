// Stand-in for Unity Ads' UnityEngine.Advertisements.Advertisement: shows ads from the StandInAdNetwork, which plays every ad to its end.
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
				ShowResult result = StandInAdNetwork.AdsSkipped ? ShowResult.Skipped : ShowResult.Finished;
				if (showOptions != null && showOptions.resultCallback != null)
				{
					showOptions.resultCallback(result);
				}
			});
		}
	}
}
