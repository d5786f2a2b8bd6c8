using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Jolts the battle camera when the local player's car crashes: it is thrown against the hit,
	/// by up to MaxOffset at full speed, and springs back over ReturnTime.
	/// </summary>
	public class CameraShake : MonoBehaviour {
		public static CameraShake instance;

		[SerializeField] private float MaxOffset = 0.5f;
		[SerializeField] private float ReturnTime = 0.3f;

		private Vector3 _offset;

		private void Awake() {
			instance = this;
		}

		private void OnDestroy() {
			if (instance == this) {
				instance = null;
			}
		}

		public void ProcessCollision(Vector3 relativeVelocity, float normalizedSpeed) {
			_offset = transform.InverseTransformDirection(relativeVelocity.normalized) * MaxOffset * Mathf.Clamp01(normalizedSpeed);
			transform.localPosition += _offset;
		}

		private void LateUpdate() {
			if (_offset.sqrMagnitude <= 0) {
				return;
			}
			Vector3 step = Vector3.MoveTowards(_offset, Vector3.zero, MaxOffset * Time.deltaTime / ReturnTime);
			transform.localPosition += step - _offset;
			_offset = step;
		}
	}
}
