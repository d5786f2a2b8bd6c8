// Stand-in for Unity's UnityEngine.WheelCollider: keeps its settings; with no physics the wheel never touches ground.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public bool isGrounded
		{
			get { return false; }
		}

		public float motorTorque { get; set; }

		public float radius { get; set; } = 0.5f;

		// The wheel sits where its object is.
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			quat = transform.rotation;
		}
	}
}
