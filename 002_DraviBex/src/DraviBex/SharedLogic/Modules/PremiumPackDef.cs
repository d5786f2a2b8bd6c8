using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class PremiumPackDef
	{
		public string Id;
		/// <summary>
		/// How many days of premium the pack gives.
		/// </summary>
		public int Duration;
		public string Name;
		public string Icon;
	}
}
