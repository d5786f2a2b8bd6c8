// Stand-in for Unity's UnityEngine.Texture: the base of textures; nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal Texture()
		{
		}
	}
}
