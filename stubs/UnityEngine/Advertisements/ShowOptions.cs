// Stand-in for Unity Ads' UnityEngine.Advertisements.ShowOptions: what to call when the ad is closed.
using System;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}
}
