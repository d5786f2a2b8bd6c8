// Stand-in for Unity's UnityEngine.iOS.NotificationServices: named only in a `using` alias under UNITY_IPHONE.
namespace UnityEngine.iOS
{
	public static class NotificationServices
	{
	}
}
