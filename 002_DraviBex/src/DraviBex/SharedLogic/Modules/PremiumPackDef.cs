using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class PremiumPackDef
	{
		public string Id;
	}
}
