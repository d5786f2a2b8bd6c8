using System;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// A cheap shadow: the car's own mesh in _renderer, flattened onto the ground right under the
	/// car and turned with it. It shows while this component is enabled.
	/// </summary>
	public class PlanarShadowCaster : MonoBehaviour {
		private const float Flatness = 0.01f;
		private const float GroundOffset = 0.05f;

		[NonSerialized]
		public Renderer _renderer;

		private Transform _car;

		private void Awake() {
			_car = transform.parent != null ? transform.parent : transform;
		}

		private void Start() {
			if (_renderer != null) {
				_renderer.enabled = enabled;
			}
		}

		private void OnEnable() {
			if (_renderer != null) {
				_renderer.enabled = true;
			}
		}

		private void OnDisable() {
			if (_renderer != null) {
				_renderer.enabled = false;
			}
		}

		private void LateUpdate() {
			if (_renderer == null) {
				return;
			}
			Vector3 position = _car.position;
			position.y = _car.root.position.y + GroundOffset;
			transform.position = position;
			transform.rotation = Quaternion.Euler(0, _car.eulerAngles.y, 0);
			transform.localScale = new Vector3(1, Flatness, 1);
		}
	}
}
