using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// An enemy car as a source of damage to the local player: how much it hurt lately (0..1, fades
	/// once the timer runs out) and the screen direction it is in, for the HUD's damage markers.
	/// </summary>
	public struct DamagerInfo {
		public int damagerViewId;
		public float recentDamage;
		public float timer;
		public Vector2 dir;
	}
}
