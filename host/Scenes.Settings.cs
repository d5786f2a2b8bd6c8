// The host's part of the settings and account screens, and the help widgets.
namespace Host
{
	public static partial class Scenes
	{
		private static void RegisterSettings()
		{
		}
	}
}
