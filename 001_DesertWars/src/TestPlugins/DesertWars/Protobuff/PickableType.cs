namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>
	/// The order counts: GameModeBase turns Random into value 2 or 3 (DamageIncreace or Barrier).
	/// </summary>
	public enum PickableType
	{
		Health,
		HealHalf,
		DamageIncreace,
		Barrier,
		Random
	}
}
