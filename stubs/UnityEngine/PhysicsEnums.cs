// Stand-in for Unity's physics enums UnityEngine.ForceMode, RigidbodyInterpolation and QueryTriggerInteraction.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum RigidbodyInterpolation
	{
		None,
		Interpolate
	}

	public enum QueryTriggerInteraction
	{
		Ignore = 1
	}
}
