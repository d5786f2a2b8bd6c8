using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The spawn force field's bubble: it is drawn with mat, which SwitchForceFieldMaterial sets to
	/// the ally or enemy look.
	/// </summary>
	public class Forcefield_Mobile : MonoBehaviour {
		public Material mat;

		[SerializeField] private Renderer _renderer;

		private void LateUpdate() {
			if (mat != null && _renderer.sharedMaterial != mat) {
				_renderer.sharedMaterial = mat;
			}
		}
	}
}
