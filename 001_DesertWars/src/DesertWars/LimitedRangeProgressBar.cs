/*
 * Maps each assigned Value into a bar fill between MinRange and MaxRange and shows the raw number.
 * Values outside MinValue..MaxValue clamp to the ends of that range.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class LimitedRangeProgressBar : MonoBehaviour
	{
		[SerializeField]
		private Image _bar;

		[SerializeField]
		private TextMeshProUGUI _text;

		public float MinValue;

		public float MaxValue = 100f;

		public float MinRange = 0.2f;

		public float MaxRange = 1f;

		public float Value
		{
			set
			{
				float t = Mathf.InverseLerp(MinValue, MaxValue, value);
				if (_bar != null)
				{
					_bar.fillAmount = Mathf.Lerp(MinRange, MaxRange, t);
				}
				if (_text != null)
				{
					_text.text = value.ToString();
				}
			}
		}
	}
}
