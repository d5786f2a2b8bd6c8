namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// How a skill's Boost applies: a multiplier is a fraction of the value boosted, shown as a
	/// percentage.
	/// </summary>
	public enum BoostType
	{
		Multiplier
	}
}
