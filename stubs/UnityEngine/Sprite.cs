// Stand-in for Unity's UnityEngine.Sprite: a blank sprite; the game's art is not part of the source.
namespace UnityEngine
{
	public class Sprite : Object
	{
		private Sprite()
		{
		}
	}
}
