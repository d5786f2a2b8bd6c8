// Stand-in for Unity's UnityEngine.Animation: holds no clips, so it plays nothing, as Unity does for a missing clip.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public AnimationClip GetClip(string name)
		{
			return null;
		}

		public bool IsPlaying(string name)
		{
			return false;
		}

		public bool Play(string animation)
		{
			Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			return false;
		}

		public void Stop()
		{
		}
	}
}
