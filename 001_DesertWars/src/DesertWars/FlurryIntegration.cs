namespace DesertWars {
	/// <summary>
	/// The game's link to the Flurry analytics service, which is not reached from this build.
	/// </summary>
	public class FlurryIntegration {
	}
}
