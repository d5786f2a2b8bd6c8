// Stand-in for Unity's UnityEngine.iOS.LocalNotification: named only in a `using` alias under UNITY_IPHONE.
namespace UnityEngine.iOS
{
	public sealed class LocalNotification
	{
	}
}
