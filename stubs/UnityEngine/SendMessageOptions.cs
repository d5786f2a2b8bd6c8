// Stand-in for Unity's UnityEngine.SendMessageOptions: whether a message must find a receiver.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver = 1
	}
}
