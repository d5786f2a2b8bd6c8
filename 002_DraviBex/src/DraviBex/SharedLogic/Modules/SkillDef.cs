using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A car's skill (CarUpgradeDef.SkillId): how much charge it needs, how strong it is (and how
	/// its Boost is meant), how long it lasts, and its icon.
	/// </summary>
	[Serializable]
	public class SkillDef
	{
		public string Id;
		public SkillType SkillType;
		public float ChargeTarget;
		public float Boost;
		public BoostType BoostType;
		public float Time;
		public string IconName;
	}
}
