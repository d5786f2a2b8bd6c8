using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// A glow around a car that some skills show.
	/// </summary>
	public class AuraEffect : MonoBehaviour {
		[SerializeField] protected GameObject _aura;

		public void SetAuraEnabled(bool isEnabled) {
			_aura.SetActive(isEnabled);
		}
	}
}
