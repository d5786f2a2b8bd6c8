using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// A place of the battle scene where pickups spawn; type says which kind of pickup it holds.
	/// The game mode addresses it by its index in its spawn point list.
	/// </summary>
	public class CubeSpawnPoint : MonoBehaviour {
		public PickableType type;

		private void OnDrawGizmos() {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, 0.5f);
		}
	}
}
