// Stand-in for Unity's UnityEngine.Collision: what a collision callback is told; with no physics none is reported.
namespace UnityEngine
{
	public class Collision
	{
		public ContactPoint[] contacts
		{
			get { return new ContactPoint[0]; }
		}

		public Vector3 relativeVelocity { get; }

		public Rigidbody rigidbody { get; }
	}
}
