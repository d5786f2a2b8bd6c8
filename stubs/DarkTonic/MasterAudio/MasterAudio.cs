// Stand-in for DarkTonic's MasterAudio: the sound manager; headless it plays nothing and keeps only the master volume.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		private static float s_MasterVolumeLevel = 1f;

		/// <summary>The master volume, 0 to 1.</summary>
		public static float MasterVolumeLevel
		{
			get { return s_MasterVolumeLevel; }
			set { s_MasterVolumeLevel = value; }
		}

		/// <summary>Plays nothing; returns null, as MasterAudio does for a sound that did not play.</summary>
		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null,
			float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null,
			bool isChainLoop = false, bool isSingleSubscribedPlay = false)
		{
			return null;
		}

		/// <summary>Plays nothing; returns null, as MasterAudio does for a sound that did not play.</summary>
		public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition)
		{
			return null;
		}
	}
}
