// Stand-in for Forge3D's F3DTurret: the turret turns to face the point it aims at.
using UnityEngine;

namespace Forge3D
{
	public class F3DTurret : MonoBehaviour
	{
		public float turnSpeed = 180f;

		private Vector3 _target;
		private bool _hasTarget;

		// Turns toward the point at turnSpeed degrees a second.
		public void SetNewTarget(Vector3 target)
		{
			_target = target;
			_hasTarget = true;
		}

		// Faces the point at once.
		public void SetNewTargetInstant(Vector3 target)
		{
			_target = target;
			_hasTarget = false;
			Vector3 direction = target - transform.position;
			if (direction.sqrMagnitude > 0f)
			{
				transform.rotation = Quaternion.LookRotation(direction);
			}
		}

		private void Update()
		{
			Vector3 direction = _target - transform.position;
			if (!_hasTarget || direction.sqrMagnitude == 0f)
			{
				return;
			}
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), turnSpeed * Time.deltaTime);
		}
	}
}
