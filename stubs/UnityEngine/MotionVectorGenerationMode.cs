// Stand-in for Unity's UnityEngine.MotionVectorGenerationMode.
namespace UnityEngine
{
	public enum MotionVectorGenerationMode
	{
		ForceNoMotion = 2
	}
}
