using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A bot of the survival waves.
	/// </summary>
	[Serializable]
	public class SurvBotDef
	{
		public string Id;
		public string CarUpgradeId;
		public string WeaponUpgradeId;
		public float HitPointsK;
		public float DamageK;
	}
}
