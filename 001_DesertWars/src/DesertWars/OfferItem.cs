using System.Text;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// One offer's button in the offer screen's list: its title, icon and the time left.
	/// </summary>
	public class OfferItem : MonoBehaviour {
		public MenuButton Button;
		public TextMeshProUGUI Title;

		[SerializeField]
		private Image _icon;
		[SerializeField]
		private TextMeshProUGUI _timer;

		public OfferDef Definition { get; private set; }

		/// <summary>
		/// A new button beside this one.
		/// </summary>
		public OfferItem Clone() {
			var clone = Instantiate(this, transform.parent);
			clone.transform.localScale = Vector3.one;
			return clone;
		}

		public void ApplyDefinition(OfferDef definition, Sprite icon) {
			Definition = definition;
			_icon.sprite = icon;
		}

		public void UpdateTimer(StringBuilder timeLeft) {
			_timer.SetText(timeLeft);
		}
	}
}
