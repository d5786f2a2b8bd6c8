// The host's part of the garage screens: cars, weapons, upgrades, squad.
namespace Host
{
	public static partial class Scenes
	{
		private static void RegisterGarage()
		{
		}
	}
}
