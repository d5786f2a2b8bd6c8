// Stand-in for Unity's UnityEngine.Application: a headless player on Linux; Quit only tells the host.
namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		// The stand-in's own version: the game's build settings are not part of the source.
		public static string version
		{
			get { return "1.0"; }
		}

		// There is no browser: the request is logged.
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			HeadlessPlayer.QuitRequested = true;
		}
	}
}
