namespace DesertWars {
	/// <summary>
	/// The player's feats that the HUD's EventsFeed announces during a battle.
	/// </summary>
	public enum EventType {
		KILL,
		MULTIKILL,
		SPLASHKILL,
		RAMKILL,
		LONGRANGEKILL,
		ASSIST,
		RAM,
		FLIGHT_DAMAGE,
		PICKUP_DAMAGE
	}
}
