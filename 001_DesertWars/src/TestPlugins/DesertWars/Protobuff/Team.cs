namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>
	/// A byte: the car's instantiation data carries the team as a byte, which CarScript unboxes as a Team.
	/// </summary>
	public enum Team : byte
	{
		None,
		Alpha,
		Beta
	}
}
