using DraviBex.SharedLogic;

namespace DesertWars {
	/// <summary>
	/// Holds the game's definitions for the client's screens.
	/// </summary>
	public class DefinitionsContainer {
		public Definitions Defs { get; private set; }

		public DefinitionsContainer(Definitions defs) {
			Defs = defs;
		}
	}
}
