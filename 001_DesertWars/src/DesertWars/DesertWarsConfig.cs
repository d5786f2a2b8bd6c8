using DraviBex.ClientConfig;

namespace DesertWars {
	/// <summary>
	/// The game's settings on top of the client's: the Photon versions it plays on, when forced ads
	/// start, and the billing keys and validator.
	/// </summary>
	public class DesertWarsConfig : Config {
		public string PhotonServerVersion { get; set; }
		public string PhotonPluginVersion { get; set; }

		/// <summary>
		/// Matches a player plays before forced ads are shown after battles.
		/// </summary>
		public int MatchesUntilForcedAds { get; set; }

		/// <summary>
		/// The store's public key that purchases are checked against.
		/// </summary>
		public string GooglePublicKey { get; set; }
		public string IapValidatorUrl { get; set; }
	}
}
