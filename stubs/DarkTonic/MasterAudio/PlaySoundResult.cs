// Stand-in for DarkTonic MasterAudio's PlaySoundResult: what a play call returns about the sound it played.
namespace DarkTonic.MasterAudio
{
	public class PlaySoundResult
	{
	}
}
