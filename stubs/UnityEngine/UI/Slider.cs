// Stand-in for Unity UI's Slider: holds a value kept between its minimum and maximum and reports each change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private RectTransform m_FillRect;

		[SerializeField]
		private float m_MinValue;

		[SerializeField]
		private float m_MaxValue = 1f;

		[SerializeField]
		private float m_Value;

		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public RectTransform fillRect
		{
			get { return m_FillRect; }
			set { m_FillRect = value; }
		}

		/// <summary>The lower bound; the value is clamped again, and a change is reported.</summary>
		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				if (m_MinValue == value)
				{
					return;
				}

				m_MinValue = value;
				Set(m_Value);
			}
		}

		/// <summary>The upper bound; the value is clamped again, and a change is reported.</summary>
		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				if (m_MaxValue == value)
				{
					return;
				}

				m_MaxValue = value;
				Set(m_Value);
			}
		}

		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		/// <summary>The value as a fraction of the range, 0 at the minimum and 1 at the maximum.</summary>
		public float normalizedValue
		{
			get
			{
				if (Mathf.Approximately(m_MinValue, m_MaxValue))
				{
					return 0f;
				}

				return Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
			}
			set { Set(Mathf.Lerp(m_MinValue, m_MaxValue, value)); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		// Stores the value clamped to the range and reports it when it changed.
		private void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
			{
				return;
			}

			m_Value = newValue;
			m_OnValueChanged.Invoke(newValue);
		}
	}
}
