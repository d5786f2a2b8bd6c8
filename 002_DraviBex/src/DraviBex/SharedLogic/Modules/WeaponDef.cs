/*
 * Serializable weapon item data that extends BaseItem with effect type, crosshair, script, tier,
 * lock time and a default flag.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
    [Serializable]
	public class WeaponDef : BaseItem
	{
		public DesertWars.F3DFXType WeaponType;
		public DesertWars.CrosshairType CrosshairType;
		public string Script;
		public int Tier;
		public float LockTime;
		public bool IsDefault;
	}
}
