// The settings the host needs from the game's own config file.
using DesertWars;

namespace Host
{
	public static class GameSettings
	{
		public static string ServerUrl
		{
			get { return new DesertWarsConfig().ServerUrl; }
		}
	}
}
