using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The light ray over a pickup at low quality; its colour tells who took the pickup.
	/// </summary>
	public class PickableLightRay : MonoBehaviour {
		[SerializeField] private Renderer _renderer;

		public void SetColor(Color color) {
			_renderer.material.color = color;
		}
	}
}
