using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Widens the battle camera's view as the local player's car speeds up: from BaseFieldOfView
	/// at a standstill to MaxFieldOfView at the car's top speed, maxSpeedForward.
	/// </summary>
	public class CameraSpeedEffects : MonoBehaviour {
		public static float maxSpeedForward = 20f;

		[SerializeField] private Camera _camera;
		[SerializeField] private float BaseFieldOfView = 60f;
		[SerializeField] private float MaxFieldOfView = 70f;

		private void Update() {
			if (CarScript.Player == null || maxSpeedForward <= 0) {
				return;
			}
			float speed = Mathf.Abs(CarScript.Player._vehicleController.speed);
			_camera.fieldOfView = Mathf.Lerp(BaseFieldOfView, MaxFieldOfView, speed / maxSpeedForward);
		}
	}
}
