// Stand-in for Unity's UnityEngine.Rigidbody: no physics; keeps the values set, forces change nothing.
namespace UnityEngine
{
	// Position and rotation are its object's.
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }

		public Vector3 angularVelocity { get; set; }

		public Vector3 centerOfMass { get; set; }

		public bool useGravity { get; set; } = true;

		public RigidbodyInterpolation interpolation { get; set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		/// <summary>
		/// Forces and torques are ignored; Unity applies them in physics steps.
		/// </summary>
		public void AddForce(Vector3 force)
		{
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
		}

		public void AddForce(float x, float y, float z, ForceMode mode)
		{
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
		}

		public void AddRelativeTorque(float x, float y, float z)
		{
		}

		/// <summary>
		/// Immediate here; Unity moves it in the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}
	}
}
