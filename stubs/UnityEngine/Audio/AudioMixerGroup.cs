// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup: a group of an audio mixer; mixes nothing.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		private AudioMixerGroup()
		{
		}
	}
}
