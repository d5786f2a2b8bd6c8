// Stand-in for Unity's UnityEngine.AndroidJavaClass: a Java class reached through JNI; there is no Java VM off Android.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw NoJava();
		}

		public T GetStatic<T>(string fieldName)
		{
			throw NoJava();
		}
	}
}
