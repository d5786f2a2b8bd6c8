using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The garage's camera: it frames the car selected, from the distance set for its type, or the
	/// weapon selected, from close.
	/// </summary>
	public class GarageCameraController : MonoBehaviour {
		/// <summary>
		/// Set in Awake; the last instance to wake wins.
		/// </summary>
		public static GarageCameraController instance;

		[SerializeField]
		private Transform _car;
		[SerializeField]
		private SlotSizePreset[] _carDistancePresets;
		[SerializeField]
		private float _carDistance = 6f;
		[SerializeField]
		private float _weaponDistance = 2.5f;

		private Transform _target;
		private float _distance;

		private void Awake() {
			instance = this;
		}

		public void SetCarSelectionPreset(CarType type) {
			_target = _car;
			_distance = _carDistance;
			for (var i = 0; i < _carDistancePresets.Length; i++) {
				if (_carDistancePresets[i].type == type) {
					_distance = _carDistancePresets[i].amount;
				}
			}
		}

		public void SetWeaponSelectionCam(Transform weapon) {
			_target = weapon;
			_distance = _weaponDistance;
		}

		private void LateUpdate() {
			if (_target == null) {
				return;
			}

			transform.position = _target.position - transform.forward * _distance;
		}
	}
}
