// Stand-in for Unity's UnityEngine.Collision: what a collision callback is told. With no physics, only the host
// makes one, for what it reports as the physics engine would.
namespace UnityEngine
{
	public class Collision
	{
		public Collision()
		{
			contacts = new ContactPoint[0];
		}

		// The host's part: the other object's body, the velocity of the other object relative to this one, and where they touch.
		public Collision(Rigidbody rigidbody, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			this.rigidbody = rigidbody;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}

		public ContactPoint[] contacts { get; }

		public Vector3 relativeVelocity { get; }

		public Rigidbody rigidbody { get; }
	}
}
