using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Shakes the battle camera when the local player takes damage: a strength of 1 to 6 moves it
	/// at random by up to Step per point, dying out over Duration.
	/// </summary>
	public class CameraShakeRandom : MonoBehaviour {
		public static CameraShakeRandom instance;

		[SerializeField] private float Step = 0.05f;
		[SerializeField] private float Duration = 0.4f;

		private float _strength;
		private float _timeLeft;
		private Vector3 _offset;

		private void Awake() {
			instance = this;
		}

		private void OnDestroy() {
			if (instance == this) {
				instance = null;
			}
		}

		public void Shake(int strength) {
			_strength = Mathf.Max(_strength, strength);
			_timeLeft = Duration;
		}

		private void LateUpdate() {
			transform.localPosition -= _offset;
			_offset = Vector3.zero;
			if (_timeLeft <= 0) {
				_strength = 0;
				return;
			}
			_timeLeft -= Time.deltaTime;
			_offset = Random.insideUnitSphere * (_strength * Step * Mathf.Clamp01(_timeLeft / Duration));
			transform.localPosition += _offset;
		}
	}
}
