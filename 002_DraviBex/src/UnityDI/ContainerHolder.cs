namespace UnityDI
{
	/// <summary>
	/// The one container of the running game; the start class sets it before any script asks for it.
	/// </summary>
	public static class ContainerHolder
	{
		public static Container Container { get; set; }
	}
}
