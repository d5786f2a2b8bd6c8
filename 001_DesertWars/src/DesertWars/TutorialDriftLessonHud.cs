using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The first battle's drift lesson: its hint stays up until the player has slid sideways at
	/// speed for DriftTime seconds in all; then the drift counts as done.
	/// </summary>
	public class TutorialDriftLessonHud : MonoBehaviour {
		private const float DriftTime = 1f;
		private const float MinSpeed = 5f;
		private const float MinSideSpeed = 3f;

		[SerializeField] private GameObject _hint;

		private float _driftTime;

		public bool DriftCompleted { get; private set; }

		private void OnEnable() {
			_hint.SetActive(!DriftCompleted);
		}

		private void Update() {
			if (DriftCompleted || CarScript.Player == null) {
				return;
			}

			var car = CarScript.Player;
			var velocity = car.transform.InverseTransformDirection(car.damageable._rigidbody.velocity);
			if (Mathf.Abs(velocity.z) > MinSpeed && Mathf.Abs(velocity.x) > MinSideSpeed) {
				_driftTime += Time.deltaTime;
			}

			if (_driftTime >= DriftTime) {
				DriftCompleted = true;
				_hint.SetActive(false);
			}
		}
	}
}
