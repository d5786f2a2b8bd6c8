/*
 * Reads saved volume preferences from PlayerPrefs at startup and applies them to the "Sounds" and
 * "Music" mixer parameters and MasterAudio's master level.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Audio;

namespace DesertWars {
	public class AudioMixerSettingsLoader : MonoBehaviour {

		[SerializeField]
		private AudioMixer _audioMixer;

		void Start() {
			_audioMixer.SetFloat("Sounds", PlayerPrefs.GetFloat("Sounds"));
			_audioMixer.SetFloat("Music", PlayerPrefs.GetFloat("Music"));
			MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat("SoundsNormalized", 1.0f);
		}

	}
}
