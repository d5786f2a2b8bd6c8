// Stand-in for Unity's UnityEngine.AudioSource: plays nothing; keeps its volume (the tweens fade it).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private float _volume = 1f;

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}
	}
}
