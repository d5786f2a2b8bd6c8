/*
 * Shows a value against a maximum as text, and as a bar made of a corner image plus a stretchable
 * fill. The corner fills first. Once the proportional width exceeds the corner's width, the corner
 * is shown in full and the fill rectangle widens instead.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class DiagonalCutSlider : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _parentFill;
		[SerializeField]
		private RectTransform _parentCorner;
		[SerializeField]
		private RectTransform _fill;
		[SerializeField]
		private Image _corner;
		[SerializeField]
		private TextMeshProUGUI _points;
		[SerializeField]
		private bool _inversePoints;
		public float MaxValue = 530f;
		public float MyValue;
		
		private float _partWidth;

		/// <summary>
		/// Lets the editor preview the bar with MyValue out of MaxValue.
		/// </summary>
		[ContextMenu("OnValueChange")]
		public void OnValueChange()
		{
			OnValueChange(MyValue, 0f, MaxValue);
		}

		public void OnValueChange(float value, float minValue, float maxValue)
		{
			if (_inversePoints)
			{
				// Inverse mode prints the maximum before the value.
				_points.SetText(
					"{0} {1}",
					Mathf.RoundToInt(maxValue),
					Mathf.RoundToInt(value)
				);
			}
			else
			{
				_points.SetText(
					"{0} {1}",
					Mathf.RoundToInt(value),
					Mathf.RoundToInt(maxValue)
				);
			}
       
			// Width is proportional to value/maxValue: a 530-wide parent at 265/530 gives 265.
			var parentWidth = _parentFill.rect.width * value / maxValue;
		    var maxCornerWidth = _corner.rectTransform.rect.width;
			var currentFillWidth = Mathf.RoundToInt(_fill.offsetMin.x);
			if (parentWidth <= maxCornerWidth)
			{
				_fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
				// With a 20-wide corner and a parentWidth of 3, this gives 0.6. Image.fillAmount
				// clamps anything above 1.
				var ratio = maxCornerWidth / 100f * parentWidth;
				_corner.fillAmount = ratio;
			}
			else
			{
				_corner.fillAmount = 1f;
				// Sets the fill's proportional width, then moves its left edge offset to -8.
				_fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentWidth + 1);
				_fill.offsetMin = new Vector2(-8, _fill.offsetMin.y);
			}
		}
	}
}
