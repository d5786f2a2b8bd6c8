// Stand-in for Unity's UnityEngine.AnimationCurve: a curve with no keys, as the game's are not part of the source; it evaluates to 0.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationCurve
	{
		public float Evaluate(float time)
		{
			return 0f;
		}
	}
}
