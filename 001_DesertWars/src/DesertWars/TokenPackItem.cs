using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// One pack of the token packs screen: the item's icon on its rarity's glow, the tokens it gives
	/// (with the free ones), its price and the button that buys it.
	/// </summary>
	public class TokenPackItem : MonoBehaviour {
		public Image icon;
		public Image blur;
		public TextMeshProUGUI packAmountText;
		public TextMeshProUGUI packFreeAmountText;
		public TextMeshProUGUI priceText;
		public Button button;
	}
}
