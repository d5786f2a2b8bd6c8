// Stand-in for Unity's UnityEngine.ParticleSystemStopBehavior.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0
	}
}
