using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// A shoot slot of a weapon model. A shot's muzzle flash is put on it and kept on it while the
	/// flash lasts, so the flash follows the turret as it turns.
	/// </summary>
	public class ObjectAligner : MonoBehaviour {
		private Transform _target;

		public void Align(Transform target) {
			_target = target;
			LateUpdate();
		}

		private void LateUpdate() {
			if (_target == null || !_target.gameObject.activeSelf) {
				_target = null;
				return;
			}
			_target.position = transform.position;
			_target.rotation = transform.rotation;
		}
	}
}
