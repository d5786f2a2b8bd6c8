using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace DesertWars {
	/// <summary>
	/// The game's ads, through Unity Ads: rewarded videos, whose reward is given only when the player
	/// watched the ad to its end, and the interstitial forced on the battle results.
	/// </summary>
	public class AdsManager {
		private const string InterstitialPlacement = "video";

		private int _missedForcedAds;

		/// <summary>
		/// Fetches the interstitial ahead of the battle it is shown after.
		/// </summary>
		public static void LoadInterstitial() {
			Advertisement.Load(InterstitialPlacement);
		}

		/// <summary>
		/// Shows the rewarded video of the placement; onWatched runs only once the player has watched
		/// it to its end.
		/// </summary>
		public void ShowAd(Action onWatched, string placement) {
			if (!Advertisement.IsReady(placement)) {
				Debug.Log("No ad ready for " + placement);
				return;
			}

			Advertisement.Show(placement, new ShowOptions {
				resultCallback = result => {
					if (result == ShowResult.Finished) {
						onWatched();
					}
					else {
						Debug.Log("Ad for " + placement + " not watched: " + result);
					}
				}
			});
		}

		/// <summary>
		/// Shows the interstitial when it is ready; otherwise counts it as missed.
		/// </summary>
		public void ShowForcedAdOrIncrementCounter() {
			if (Advertisement.IsReady(InterstitialPlacement)) {
				_missedForcedAds = 0;
				Advertisement.Show(InterstitialPlacement);
				return;
			}

			_missedForcedAds++;
			Debug.Log("Forced ad not ready, missed " + _missedForcedAds + " in a row");
		}
	}
}
