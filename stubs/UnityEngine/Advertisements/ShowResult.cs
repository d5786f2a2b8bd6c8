// Stand-in for Unity Ads' UnityEngine.Advertisements.ShowResult: how an ad ended.
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
