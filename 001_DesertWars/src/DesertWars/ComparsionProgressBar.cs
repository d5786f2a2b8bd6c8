/*
 * Shows one stat as a two-layer bar that compares a current value with a new one, along with an
 * icon, a name, the rounded current value and a coloured signed delta. Both values are mapped into
 * the fill range from _minimalNormalizedValue to 1, so even the minimum value leaves a visible
 * sliver.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class ComparsionProgressBar : MonoBehaviour
	{
		[SerializeField]
		private Text _name;

		[SerializeField]
		private Text _currentValue;

		[SerializeField]
		private Text _deltaValue;

		[SerializeField]
		private Image _bottonBar;

		[SerializeField]
		private Image _topBar;

		[SerializeField]
		private Image _icon;

		[SerializeField]
		private Color _positiveDeltaColor = Color.green;

		[SerializeField]
		private Color _negativeDeltaColor = Color.red;

		[SerializeField]
		private float _minimalNormalizedValue = 0.2f;

		public void SetData(Sprite iconSprite, string barName, float currentValue, float newValue, float minValue, float maxValue)
		{
			_icon.sprite = iconSprite;
			_name.text = barName;
			// InverseLerp clamps to 0..1, then Lerp rescales. For example, min 0, max 100 and
			// value 50 give 0.5, then 0.2 + 0.8 * 0.5 = 0.6 fill.
			float currentFill = Mathf.InverseLerp(minValue, maxValue, currentValue);
			currentFill = Mathf.Lerp(_minimalNormalizedValue, 1f, currentFill);
			float newFill = Mathf.InverseLerp(minValue, maxValue, newValue);
			newFill = Mathf.Lerp(_minimalNormalizedValue, 1f, newFill);
			_currentValue.text = Mathf.RoundToInt(currentValue).ToString();
			if (Mathf.Approximately(currentValue, newValue))
			{
				_topBar.fillAmount = currentFill;
				_bottonBar.fillAmount = 0f;
				_deltaValue.enabled = false;
			}
			else if (currentValue < newValue)
			{
				// The top bar takes the smaller fill and the bottom bar takes the larger one in
				// the delta colour, so the part of the bottom bar past the top bar's end marks the
				// change.
				_topBar.fillAmount = currentFill;
				_bottonBar.fillAmount = newFill;
				_bottonBar.color = _positiveDeltaColor;
				_deltaValue.color = _positiveDeltaColor;
				_deltaValue.text = $"+{Mathf.RoundToInt(newValue - currentValue)}";
				_deltaValue.enabled = true;
			}
			else
			{
				_topBar.fillAmount = newFill;
				_bottonBar.fillAmount = currentFill;
				_bottonBar.color = _negativeDeltaColor;
				_deltaValue.color = _negativeDeltaColor;
				_deltaValue.text = $"-{Mathf.RoundToInt(currentValue - newValue)}";
				_deltaValue.enabled = true;
			}
		}
	}
}
