using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Works around the menu's UI vanishing while the cameras slide between the menu and the garage:
	/// while enabled, it has the canvas rebuilt every frame.
	/// </summary>
	public class FixUIDisappear : MonoBehaviour {
		public static FixUIDisappear instance;

		[SerializeField]
		private Canvas _canvas;

		private void Awake() {
			instance = this;
		}

		private void LateUpdate() {
			_canvas.enabled = false;
			_canvas.enabled = true;
		}
	}
}
