// Stand-in for Forge3D's F3DProjectile with the project's own TryToApplyDamage, which a weapon's hit goes through.
using DesertWars;
using UnityEngine;

namespace Forge3D
{
	public class F3DProjectile : MonoBehaviour
	{
		/// <summary>
		/// A hit of the shooter's (viewId) projectile on an object: when the object belongs to a
		/// living car, the car takes the damage and, for an impulse, a push along the projectile at
		/// the hit point. Hits on anything else do nothing.
		/// </summary>
		public static void TryToApplyDamage(int viewId, Transform projectile, GameObject hitObject, float impulse, Vector3 hitPoint, float damage)
		{
			if (hitObject == null)
			{
				return;
			}

			var damageable = hitObject.transform.root.GetComponent<Damageable>();
			if (damageable == null || !damageable.isAlive)
			{
				return;
			}

			damageable.ApplyDamage(viewId, damage);
			if (impulse > 0f)
			{
				damageable.AddForceAtPosition(projectile.forward * impulse, hitPoint);
			}
		}
	}
}
