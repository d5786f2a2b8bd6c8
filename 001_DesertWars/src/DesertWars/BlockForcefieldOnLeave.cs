/*
 * When a non-trigger collider leaves this trigger, collisions are re-enabled between the force
 * field collider and every collider under the car found at that collider's root.
 */
using UnityEngine;

namespace DesertWars {
	public class BlockForcefieldOnLeave : MonoBehaviour {

		[SerializeField]
		private Collider forceFieldCollider;

		public void OnTriggerExit(Collider collider) {
			if (collider.isTrigger) {
				return;
			}
			
			Transform tr = collider.transform.root;
			var carScript = tr.GetComponent<CarScript>();
			if (carScript != null) {
				var colliders = carScript.GetComponentsInChildren<Collider>();
				foreach (var c in colliders) {
					Physics.IgnoreCollision(c, forceFieldCollider, false);
				}
			}
		}
	}
}
