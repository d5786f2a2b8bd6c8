/*
 * Holds tuning numbers for car abilities as one editable asset; each field is a plain public float
 * grouped under an Inspector header by ability or pickup. The fields have no initializers, so any
 * value not set in the asset stays 0. Nothing here reads or checks these values, and their units
 * and ranges are set by the code that uses them.
 */
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Lets designers create the asset from the Assets &gt; Create menu; order 1 places it near the
	/// top of that menu.
	/// </summary>
	[CreateAssetMenu(fileName = "CarsAbilitiesSettings", menuName = "Cars Abilities Settings", order = 1)]
	public class CarsAbilitiesSettings : ScriptableObject
	{
        [Header("Fighter")]
        public float SedanTimeIncreaseSpeedOnStart;
        public float SedanChangeSpeedOnStartKoeff;
        public float SedanRespawnTimeKoeff;

        [Header("Crasher")]
        public float BoomBoxRadius;
        public float BommBoxMaxSpeed;

        [Header("Swordfish")]
        public float SwordfishInvulTime;
        public float SwordfishInvulCooldownTime;

        [Header("Acolyte")]
        public float HealerRegenRadius;
        public float HealerRegenPerSec;

        [Header("Reaver")]
        public float FocusDamageFactor;

        [Header("Icebreaker")]
        public float ExtraPctHealthMaxBarrier;
        public float PctHealthBarierOnPickUp;

        [Header("GForce")]
        public float MagnetRadius;
        public float MagnetMoveSpeed;
        public float PoliceSlowdownPercent;
        public float PoliceSlowdownTime;

        [Header("Destroyer (процент hp твоей тачки)")]
        public float PctHealthBombDamage;

        [Header("Daredevil (процент hp твоей тачки)")]
        public float PctHealthRocketDamage;

        [Header("Knight")]
        public float RadeDamageFactor;

        [Header("Phantom")]
        public float InvisibilityCooldown;

        [Header("ExtraDamage")]
        public float ExtraDamageFactor;
        public float ExtraDamageTime;

        [Header("Invincibility")]
        public float InvincibilityTime;

        [Header("Barrier")]
        public float BasePctHealthMaxBarrier;

        [Header("Centurion")]
        public float BarrierNoDamageTime;
        public float BarrierBoostNormalized;

		[Header("Golf")]
		public float GolfSpeedDecreaseTime;
		public float GolfDamageKoeff;
		public float MaxSpeedFactoreToTrigger;
		public float GolfDamageBoostDecreaseTime;
	}
}
