/*
 * Shows a tree of upgrade steps for a level from 1 upward.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTreeWidget : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup[] _elements;
	[SerializeField]
	private Image[] _mainSliders;
	[SerializeField]
	private Image[] _secondarySliders;
	[SerializeField]
	private TextMeshProUGUI[] _upgradesTexts;
	[SerializeField]
	private GameObject[] _highlights;

	public void ShowUpgrade(int upgrade)
	{
		var index = upgrade - 1;

		for (var i = 0; i < _elements.Length; i++)
		{
			// Only the current step (upgrade-1) and the next one (upgrade) are fully opaque; for
			// level 2 these are elements 1 and 2, and all others are at 0.3.
			_elements[i].alpha = i == index ? 1f : i == upgrade ? 1f : 0.3f;
		}

		// Loops only as far as the shorter of the two arrays. The first `upgrade` secondary
		// sliders are filled and highlighted.
		for (var i = 0; i < _secondarySliders.Length && i < _highlights.Length; i++)
		{
			_secondarySliders[i].fillAmount = i > index ? 0 : 1;
			_highlights[i].SetActiveFast(i <= index);
		}

		var mainSegments = upgrade / 2;
		var segment = upgrade % 2;

		// Each main slider fills 0.2 per segment. Level 3 gives mainSegments 1 and segment 1, so
		// fill1 is 0.4 and fill2 is 0.2. Level 0 gives 0.2 and 0.
		var fill1 = (mainSegments + segment) * 0.2f;
		var fill2 = mainSegments * 0.2f;
		
		_mainSliders[0].fillAmount = fill1 > 0 ? fill1 : 0.2f;
		_mainSliders[1].fillAmount = fill1 > 0 ? (fill2 > 0 ? fill2 : 0.2f) : 0;
	}
}
