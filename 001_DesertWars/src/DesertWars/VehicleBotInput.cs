using EVP;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The bot's hands on the wheel: steers the car toward Destination with full throttle, brakes
	/// over SpeedLimit (set by the BotSpeedLimit zones), backs up when the point is behind, and
	/// stops when told to.
	/// </summary>
	public class VehicleBotInput : MonoBehaviour {
		public float SpeedLimit = float.MaxValue;

		/// <summary>
		/// The point the car drives to, set by its VehiclePath.
		/// </summary>
		public Vector3 Destination;

		/// <summary>
		/// Holds the car where it is, e.g. once it is close enough to its target.
		/// </summary>
		public bool Stop = true;

		private VehicleController _vehicleController;

		private void Awake() {
			_vehicleController = GetComponent<VehicleController>();
		}

		private void OnDisable() {
			_vehicleController.throttleInput = 0;
			_vehicleController.brakeInput = 0;
			_vehicleController.steerInput = 0;
		}

		private void Update() {
			if (Stop) {
				_vehicleController.throttleInput = 0;
				_vehicleController.brakeInput = 1;
				_vehicleController.steerInput = 0;
				return;
			}

			Vector3 local = transform.InverseTransformPoint(Destination);
			local.y = 0;
			if (local.sqrMagnitude < 0.01f) {
				_vehicleController.throttleInput = 0;
				_vehicleController.brakeInput = 1;
				_vehicleController.steerInput = 0;
				return;
			}

			float angle = (float)System.Math.Atan2(local.x, local.z) * Mathf.Rad2Deg;
			bool behind = Mathf.Abs(angle) > 120f;
			float steer = Mathf.Clamp(angle / _vehicleController.maxSteerAngle, -1f, 1f);

			if (behind) {
				// Backs up turning the other way, which brings the point round to the front.
				_vehicleController.steerInput = -steer;
				_vehicleController.throttleInput = -1;
				_vehicleController.brakeInput = 0;
			}
			else {
				_vehicleController.steerInput = steer;
				bool overLimit = _vehicleController.speed > SpeedLimit;
				_vehicleController.throttleInput = overLimit ? 0 : 1;
				_vehicleController.brakeInput = overLimit ? 1 : 0;
			}
		}
	}
}
