using System;
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Picks the target of a car's turret among the living enemies in weapon range, best first by
	/// TargetComparer. The TargetSelectionDispatcher of the scene spreads the updates over frames.
	/// A target counts as locked once it has been held for the weapon's lock time.
	/// </summary>
	public class TargetSelector : MonoBehaviour {
		[NonSerialized]
		public CarScript Owner;

		[NonSerialized]
		public CarScript targetCar;

		/// <summary>
		/// Distance from the owner to every car of the battle, as of the last update.
		/// </summary>
		public Dictionary<CarScript, float> DistanceToCar = new Dictionary<CarScript, float>();

		private List<CarScript> _candidates = new List<CarScript>(8);
		private TargetComparer _comparer;
		private TargetSelectionDispatcher _dispatcher;
		private float _targetTimestamp;

		public bool TargetLocked {
			get {
				return targetCar != null && Time.time - _targetTimestamp >= Owner.WeaponController.WeaponDef.LockTime;
			}
		}

		private void OnEnable() {
			if (_dispatcher == null) {
				_dispatcher = FindObjectOfType<TargetSelectionDispatcher>();
				if (_dispatcher == null) {
					_dispatcher = new GameObject("TargetSelectionDispatcher").AddComponent<TargetSelectionDispatcher>();
				}
			}
			_dispatcher.AddTargetSelector(this);
		}

		private void OnDisable() {
			if (_dispatcher != null) {
				_dispatcher.RemoveTargetSelector(this);
			}
			targetCar = null;
		}

		public void UpdateTargets() {
			if (Owner == null) {
				return;
			}
			if (_comparer == null) {
				_comparer = new TargetComparer(Owner);
			}

			float maxDistance = Owner.WeaponController.WeaponUpgradeDef.MaxDistance;
			_candidates.Clear();
			for (int i = 0; i < CarScript.PlayersList.Count; i++) {
				var car = CarScript.PlayersList[i];
				if (car == Owner) {
					continue;
				}
				float distance = (car.transform.position - Owner.transform.position).magnitude;
				DistanceToCar[car] = distance;

				if (car.Team == Owner.Team || !car.damageable.isAlive || car.IsInvisible || distance > maxDistance) {
					continue;
				}
				_candidates.Add(car);
			}

			CarScript best = null;
			if (Owner.damageable.isAlive && _candidates.Count > 0) {
				_candidates.Sort(_comparer);
				best = _candidates[0];
			}

			if (best != targetCar) {
				targetCar = best;
				_targetTimestamp = Time.time;
			}
		}
	}
}
