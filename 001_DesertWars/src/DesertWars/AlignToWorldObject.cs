using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Keeps a UI element over an object of the world, as the main camera sees it.
	/// </summary>
	public class AlignToWorldObject : MonoBehaviour {
		public Transform Target;

		private void LateUpdate() {
			var rectTransform = transform as RectTransform;
			var camera = Camera.main;
			if (Target == null || rectTransform == null || camera == null) {
				return;
			}

			var viewportPoint = camera.WorldToViewportPoint(Target.position);
			var anchor = new Vector2(viewportPoint.x, viewportPoint.y);
			rectTransform.anchorMin = anchor;
			rectTransform.anchorMax = anchor;
			rectTransform.anchoredPosition = Vector2.zero;
		}
	}
}
