// Stand-in for Unity's UnityEngine.AndroidJavaObject: there is no Java VM off Android, so every call fails.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject()
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			throw NoJava();
		}

		public T Get<T>(string fieldName)
		{
			throw NoJava();
		}

		public void Dispose()
		{
		}

		internal static Exception NoJava()
		{
			return new PlatformNotSupportedException("There is no Java VM: AndroidJavaObject works on Android only.");
		}
	}
}
