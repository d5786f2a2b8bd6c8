/*
 * Hides itself when nothing can be unlocked or upgraded. Otherwise it shows either the unlock or
 * the upgrade icon, with matching background and blur colours. Unlock wins when both flags are
 * true.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMarker: MonoBehaviour
{
	[SerializeField]
	private Image _upgradeIcon;
	[SerializeField]
	private Image _unlockIcon;
	[SerializeField]
	private Image _upgradeBackground;
	[SerializeField]
	private Image _upgradeBlur;
	[SerializeField]
	private Color _upgradeColor;
	[SerializeField]
	private Color _unlockColor;
	
	public void ShowMarker(bool canUnlock, bool canUpgrade)
	{
		if (!canUnlock && !canUpgrade)
		{
			gameObject.SetActive(false);
			return;
		}
		
		gameObject.SetActiveFast(true);
		_unlockIcon.enabled = canUnlock;
		_upgradeIcon.enabled = !canUnlock;
		_upgradeBackground.color = canUnlock ? _unlockColor : _upgradeColor;
		_upgradeBlur.color = canUnlock ? _unlockColor : _upgradeColor;
	}
}
