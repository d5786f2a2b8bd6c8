/*
 * Computes a vehicle's forward and reverse speed caps on each read, starting from the upgrade
 * values and then applying the bomb box, sedan boost (forward only) and police slowdown effects.
 */
using DesertWars;
using EVP;
using DraviBex.SharedLogic.Modules;
using UnityDI;

namespace EVP
{
    public class VehicleSpeed
    {
        [DependencyAttribute]
        private CarsAbilitiesSettings _abilitiesSettings;

        public VehicleSpeed()
        {
            // Fills the injected settings field that both getters read.
            ContainerHolder.Container.BuildUp(this);
		}

		private float _maxSpeedForward = 10f;
		private float _maxSpeedReverse = 10f;

		public bool BommBoxApplied { get; set; }
		public bool BmwSpeedBoostApplied { get; set; }
		public float PoliceSlowdownKoeff { get; set; }

		public void SetUpgradeDef(CarUpgradeDef carUpgradeDef)
		{
			_maxSpeedForward = carUpgradeDef.MaxSpeedForward;
			_maxSpeedReverse = carUpgradeDef.MaxSpeedReverse;
		}

		public float MaxSpeedForward
		{
			get
			{
				var maxSpeed = _maxSpeedForward;
				if (BommBoxApplied) { maxSpeed = _abilitiesSettings.BommBoxMaxSpeed; };
				if (BmwSpeedBoostApplied) { maxSpeed *= _abilitiesSettings.SedanChangeSpeedOnStartKoeff; }
				// With a slowdown percent of 0.2 and a coefficient of 0.5, the cap is multiplied
				// by 0.9; a coefficient of 0 leaves it unchanged.
				maxSpeed *= 1f - _abilitiesSettings.PoliceSlowdownPercent * PoliceSlowdownKoeff;
				return maxSpeed;
			}
		}

		public float MaxSpeedReverse
		{
			get
			{
				var maxSpeed = _maxSpeedReverse;
				// Replaces the upgrade cap outright rather than scaling it.
				if (BommBoxApplied) { maxSpeed = _abilitiesSettings.BommBoxMaxSpeed; };
				maxSpeed *= 1f - _abilitiesSettings.PoliceSlowdownPercent * PoliceSlowdownKoeff;
				return maxSpeed;
			}
		}

	}
}
