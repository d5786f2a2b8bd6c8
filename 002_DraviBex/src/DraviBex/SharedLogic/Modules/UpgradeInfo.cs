/*
 * Wraps an upgrade def; its constructors accept only car or weapon defs.
 */
using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	public struct UpgradeInfo
	{
		public UpgradeDef Def;

		public UpgradeInfo(CarUpgradeDef def)
		{
			Def = def;
		}
		public UpgradeInfo(WeaponUpgradeDef def)
		{
			Def = def;
		}
	}
}
