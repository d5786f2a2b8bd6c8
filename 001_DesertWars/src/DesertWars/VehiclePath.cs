using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Leads a bot car to its target along a path from the Seeker, asked for again every
	/// RepathPeriod seconds, and hands the next point of it to the VehicleBotInput. When the
	/// turret's TargetSelector has the target car in range, the car keeps at its place instead of
	/// driving into it.
	/// </summary>
	public class VehiclePath : MonoBehaviour {
		private const float RepathPeriod = 1f;
		private const float WaypointReachedDistance = 4f;

		[NonSerialized]
		public Transform target;

		[NonSerialized]
		public TargetSelector TargetSelector;

		private Seeker _seeker;
		private VehicleBotInput _input;
		private List<Vector3> _points = new List<Vector3>();
		private int _pointIndex;
		private float _repathTimer;

		private void Start() {
			_seeker = GetComponent<Seeker>();
			_input = GetComponent<VehicleBotInput>();
		}

		private void OnDisable() {
			if (_input != null) {
				_input.Stop = true;
			}
		}

		private void Update() {
			if (target == null) {
				_input.Stop = true;
				return;
			}

			_repathTimer -= Time.deltaTime;
			if (_repathTimer <= 0) {
				_repathTimer = RepathPeriod;
				_seeker.StartPath(transform.position, target.position, OnPathComplete);
			}

			while (_pointIndex < _points.Count - 1 && (_points[_pointIndex] - transform.position).sqrMagnitude < WaypointReachedDistance * WaypointReachedDistance) {
				_pointIndex++;
			}

			_input.Stop = _points.Count == 0 || IsTargetInRange();
			if (_points.Count > 0) {
				_input.Destination = _points[_pointIndex];
			}
		}

		private void OnPathComplete(Path path) {
			if (path.error) {
				return;
			}
			_points = path.vectorPath;
			_pointIndex = 0;
		}

		/// <summary>
		/// The car being driven to is the locked target car, within the weapon's reach and nearer
		/// than half of it.
		/// </summary>
		private bool IsTargetInRange() {
			if (TargetSelector == null || TargetSelector.targetCar == null || !TargetSelector.TargetLocked) {
				return false;
			}
			if ((TargetSelector.targetCar.transform.position - target.position).sqrMagnitude > 1f) {
				return false;
			}
			float distance;
			if (!TargetSelector.DistanceToCar.TryGetValue(TargetSelector.targetCar, out distance)) {
				return false;
			}
			var weapon = TargetSelector.Owner.WeaponController.WeaponUpgradeDef;
			return distance > weapon.MinDistance && distance < weapon.MaxDistance * 0.5f;
		}
	}
}
