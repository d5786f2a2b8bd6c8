// Stand-in for Unity's UnityEngine.Animation: holds the clips it is given (AddClip), which play nothing; a clip it
// does not hold cannot be played, as Unity reports for a missing clip.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		// The clips, each under its name; lists, so that a clone of the object holds them too.
		private List<string> _clipNames = new List<string>();
		private List<AnimationClip> _clips = new List<AnimationClip>();

		public void AddClip(AnimationClip clip, string newName)
		{
			_clipNames.Add(newName);
			_clips.Add(clip);
		}

		public AnimationClip GetClip(string name)
		{
			int index = _clipNames.IndexOf(name);
			return index >= 0 ? _clips[index] : null;
		}

		public bool IsPlaying(string name)
		{
			return false;
		}

		public bool Play(string animation)
		{
			if (_clipNames.Contains(animation))
			{
				return true;
			}
			Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			return false;
		}

		public void Stop()
		{
		}
	}
}
