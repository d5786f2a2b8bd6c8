// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas: each sprite asked for is a blank one of that name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	// The game's art is not part of the source; the same blank sprite comes back for a name each time.
	public class SpriteAtlas : Object
	{
		private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		private SpriteAtlas()
		{
		}

		public Sprite GetSprite(string name)
		{
			Sprite sprite;
			if (!_sprites.TryGetValue(name, out sprite))
			{
				sprite = (Sprite)System.Activator.CreateInstance(typeof(Sprite), true);
				sprite.name = name;
				_sprites[name] = sprite;
			}
			return sprite;
		}
	}
}
