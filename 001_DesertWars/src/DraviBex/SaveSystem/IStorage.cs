namespace DraviBex.SaveSystem {
	/// <summary>
	/// Where the player's data is kept.
	/// </summary>
	public interface IStorage {
	}
}
