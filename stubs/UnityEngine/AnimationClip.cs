// Stand-in for Unity's UnityEngine.AnimationClip: an animation clip; the game's clips are not part of the source.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length
		{
			get { return 0f; }
		}
	}
}
