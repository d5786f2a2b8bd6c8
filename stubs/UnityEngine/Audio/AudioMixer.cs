// Stand-in for Unity's UnityEngine.Audio.AudioMixer: mixes nothing; keeps the exposed parameters set on it.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

		private AudioMixer()
		{
		}

		public bool SetFloat(string name, float value)
		{
			_parameters[name] = value;
			return true;
		}

		// False (and 0) for a parameter never set.
		public bool GetFloat(string name, out float value)
		{
			return _parameters.TryGetValue(name, out value);
		}
	}
}
