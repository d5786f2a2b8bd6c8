using System.Collections;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The car's shadow on the ground: a camera renders the car's outline once into the texture a
	/// projector casts. UpdateShadow renders it again, after the car has changed.
	/// </summary>
	public class ProjectorShadowController : MonoBehaviour {
		[SerializeField]
		private Camera _shadowCamera;
		[SerializeField]
		private Projector _projector;

		public void UpdateShadow() {
			StopAllCoroutines();
			StartCoroutine(RenderOnce());
		}

		private IEnumerator RenderOnce() {
			_projector.enabled = true;
			_shadowCamera.enabled = true;
			yield return null;
			_shadowCamera.enabled = false;
		}
	}
}
