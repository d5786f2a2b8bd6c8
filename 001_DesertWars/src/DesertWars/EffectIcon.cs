using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// One effect on the local player's car in the HUD's effect row: its icon, the sprite
	/// "effect_" + type, and a bar following its progress.
	/// </summary>
	public class EffectIcon : MonoBehaviour {
		[Dependency] private SpritesDatabase _spritesDatabase;

		[SerializeField] private Image _icon;
		[SerializeField] private Image _progress;

		public Effect effect { get; private set; }

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
		}

		public void SetEffect(Effect e) {
			effect = e;
			_icon.sprite = _spritesDatabase.GetSprite("effect_" + e.type);
			_progress.fillAmount = Mathf.Clamp01(e.progress);
		}

		private void Update() {
			if (effect != null) {
				_progress.fillAmount = Mathf.Clamp01(effect.progress);
			}
		}
	}
}
