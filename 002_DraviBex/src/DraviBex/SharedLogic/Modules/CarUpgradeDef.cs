/*
 * Serializable data for one car upgrade level, adding display ratings, a skill id, combat stats
 * such as hit points and regeneration, and driving-physics tuning to UpgradeDef.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class CarUpgradeDef : UpgradeDef
	{
		public int UI_Weight;
		public int UI_MobilityRating;
		public string SkillId;
		
		public int Speed;
		public int HitPoints;
		public float MaxBarrierHealthPct;
		public int RegenPerSecond;
		public int RegenCooldown;

		public float MaxSpeedForward;
		public float MaxSpeedReverse;
		public float MaxSteerAngle;
		public float MaxDriveForce;
		/// <summary>
		/// Only Gravity and DriftingWheelForceCoeff have non-zero defaults, 1 and 0.33; every other
		/// field starts at zero.
		/// </summary>
		public float Gravity = 1;
		public float DriftingWheelForceCoeff = 0.33f;
		public float DriveForceToMaxSlip;
		public float MaxDriveSlip;
		public float DamageKoeff;
		public float RamDamageCoeff;
		public float Dynamic;
		public float Braking;
		public float Handling;
	}
}
