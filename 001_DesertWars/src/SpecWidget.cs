/*
 * Fills the title and amount texts. The icon changes only when a sprite is passed, so otherwise
 * the previous sprite stays.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpecWidget : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI _title;
	[SerializeField]
	private TextMeshProUGUI _amount;
	[SerializeField]
	private Image _icon;

	public void Show(string title, int amount, Sprite iconSprite = null)
	{
		_title.text = title;
		_amount.text = amount.ToString();
		if (iconSprite == null)
		{
			return;
		}

		_icon.sprite = iconSprite;
	}
}
