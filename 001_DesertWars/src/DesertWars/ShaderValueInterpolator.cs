using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// Animates a value of a UI element's shader (a glow, a dissolve) from one value to another.
	/// </summary>
	public class ShaderValueInterpolator : MonoBehaviour {
		[SerializeField]
		private Graphic _graphic;
		[SerializeField]
		private string _property;
		[SerializeField]
		private float _from;
		[SerializeField]
		private float _to = 1f;
		[SerializeField]
		private float _duration = 1f;

		public void DoAnimations() {
			StopAllCoroutines();
			StartCoroutine(Animate());
		}

		private IEnumerator Animate() {
			var time = 0f;
			while (time < _duration) {
				_graphic.material.SetFloat(_property, Mathf.Lerp(_from, _to, time / _duration));
				yield return null;
				time += Time.deltaTime;
			}
			_graphic.material.SetFloat(_property, _to);
		}
	}
}
