// The host's part of the quest screen and its pages: daily rewards, combat missions, career goals, achievements.
namespace Host
{
	public static partial class Scenes
	{
		private static void RegisterQuests()
		{
		}
	}
}
