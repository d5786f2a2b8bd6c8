using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// The HUD's aiming frame. Skills tint it while they run and reset it after.
	/// </summary>
	public class TargetArea : MonoBehaviour {
		public static TargetArea instance;

		[SerializeField] private Image _frame;

		private Color _baseColor;

		private void Awake() {
			instance = this;
			_baseColor = _frame.color;
		}

		private void OnDestroy() {
			if (instance == this) {
				instance = null;
			}
		}

		public void SetFrameColor(Color color) {
			_frame.color = color;
		}

		public void ResetFrameColor() {
			_frame.color = _baseColor;
		}
	}
}
