using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The aura of the pickup magnet: its pull stream shows while a pickup is being drawn in.
	/// </summary>
	public class MagnetAuraEffect : AuraEffect {
		[SerializeField] private ParticleSystem _pull;

		public void SetPickableIsNear(bool isNear) {
			if (isNear && !_pull.isPlaying) {
				_pull.Play();
			}
			else if (!isNear && _pull.isPlaying) {
				_pull.Stop();
			}
		}
	}
}
