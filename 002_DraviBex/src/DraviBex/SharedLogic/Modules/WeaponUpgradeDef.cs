using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class WeaponUpgradeDef : UpgradeDef
	{
		//UI info
		public float UIDamage; // illustrated Damage in UI
		public float UI_FireRate;
		public float UI_Special;

		// Real values
		public float Damage;
		public float ShootingPeriod;
		public float PhysImpulse; //external force
		public int MinDistance;
		public int MaxDistance;
		public int Ammo;
		public float ReloadTime;
	}	
}
