using Newtonsoft.Json;
using UnityEngine;

namespace DraviBex.ClientConfig {
	/// <summary>
	/// The client's settings, read from the config file in Resources (a JSON object whose names are
	/// the properties here and in the game's own config). A setting the file lacks keeps its
	/// default.
	/// </summary>
	public class Config {
		public const string ConfigPath = "config";

		/// <summary>
		/// The back end the request queue talks to, ending with a slash.
		/// </summary>
		public string ServerUrl { get; set; }

		/// <summary>
		/// Plays on the profile saved on this device alone: nothing that needs the back end
		/// (leaderboard, deleting the player's data) is offered.
		/// </summary>
		public bool UseLocalState { get; set; }

		/// <summary>
		/// Finds battles through the matchmaker at MatchmakerURL ("host:port") instead of joining
		/// rooms directly.
		/// </summary>
		public bool UseMatchmaker { get; set; }
		public string MatchmakerURL { get; set; }

		public Config() {
			var file = Resources.Load<TextAsset>(ConfigPath);
			if (file == null) {
				Debug.LogError("Config not found: " + ConfigPath);
				return;
			}
			JsonConvert.PopulateObject(file.text, this);
		}
	}
}
