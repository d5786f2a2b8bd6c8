using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Base of the scene parts that set themselves up once they first run: SafeStart is called from
	/// Start, so it runs once, after every Awake in the scene, and the subclass extends it instead
	/// of defining Start.
	/// </summary>
	public abstract class InitableMonoBehaviour : MonoBehaviour {

		private void Start() {
			SafeStart();
		}

		protected virtual void SafeStart() {
		}
	}
}
