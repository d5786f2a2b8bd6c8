using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class PlayerIdentityState
	{
		[Key(0)]
		public string PlayerName;

		[Key(1)]
		public string SocialNetworkName;

		/// <summary>
		/// The player's offset from UTC, in minutes.
		/// </summary>
		[Key(2)]
		public int TimeZone;

		[Key(3)]
		public int ExperimentGroup;

		[Key(4)]
		public bool AdsDisabled;
	}
}
