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

		/// <summary>
		/// The matchmaker's "ip:port", where the game looks for it when UseMatchmaker is set.
		/// </summary>
		public static string MatchmakerUrl
		{
			get { return new DesertWarsConfig().MatchmakerURL; }
		}
	}
}
