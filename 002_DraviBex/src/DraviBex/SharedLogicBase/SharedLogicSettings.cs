namespace DraviBex.SharedLogicBase
{
	public static class SharedLogicSettings
	{
		/// <summary>
		/// Lets the debug commands run; off unless a build or a test turns it on.
		/// </summary>
		public static bool IsDebug;
	}
}
