// Stand-in for Unity's UnityEngine.Screen: the size of a screen the headless player pretends to draw on (1280 x 720).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution(width); }
		}
	}
}
