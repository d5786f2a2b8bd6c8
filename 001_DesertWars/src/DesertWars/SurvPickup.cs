namespace DesertWars {
	/// <summary>
	/// A pickup of a survival wave: its PickableType name and the cube spawn point it goes to (-1
	/// for every point of that type).
	/// </summary>
	public class SurvPickup {
		public string Type;
		public int SpawnPoint;
	}
}
