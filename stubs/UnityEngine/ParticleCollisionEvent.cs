// Stand-in for Unity's UnityEngine.ParticleCollisionEvent: where a particle hit something.
namespace UnityEngine
{
	public struct ParticleCollisionEvent
	{
		public Vector3 intersection { get; }
	}
}
