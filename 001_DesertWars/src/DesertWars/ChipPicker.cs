using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// A list of chips to pick one from: the chip tapped becomes the selected one.
	/// </summary>
	public class ChipPicker : MonoBehaviour {
		public void OnChipClick(int index) {
			var chips = GetComponentsInChildren<ChipItem>(true);
			for (var i = 0; i < chips.Length; i++) {
				chips[i].IsSelected = i == index;
			}
		}
	}
}
