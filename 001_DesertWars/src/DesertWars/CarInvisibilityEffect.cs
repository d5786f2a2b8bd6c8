using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The see-through look an invisible car has for its allies.
	/// </summary>
	public class CarInvisibilityEffect : MonoBehaviour {
		[SerializeField] private GameObject _effect;

		public void SetActive(bool isActive) {
			_effect.SetActive(isActive);
		}

		public void Disable() {
			SetActive(false);
		}
	}
}
