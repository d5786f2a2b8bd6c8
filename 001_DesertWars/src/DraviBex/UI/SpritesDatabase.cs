using System.Collections.Generic;
using UnityEngine;

namespace DraviBex.UI {
	/// <summary>
	/// The game's sprites by name, loaded from Resources the first time each is asked for.
	/// </summary>
	public class SpritesDatabase {
		private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		public Sprite GetSprite(string spriteName) {
			if (string.IsNullOrEmpty(spriteName)) {
				return null;
			}
			Sprite sprite;
			if (!_sprites.TryGetValue(spriteName, out sprite) || sprite == null) {
				sprite = Resources.Load<Sprite>(spriteName);
				_sprites[spriteName] = sprite;
			}
			return sprite;
		}
	}
}
