// Stand-in for Unity UI's Scrollbar: holds a scroll position from 0 to 1 and reports each change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_Value;

		[SerializeField]
		private ScrollEvent m_OnValueChanged = new ScrollEvent();

		/// <summary>The position, clamped to 0..1; a change is reported.</summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				float newValue = Mathf.Clamp01(value);
				if (m_Value == newValue)
				{
					return;
				}

				m_Value = newValue;
				m_OnValueChanged.Invoke(newValue);
			}
		}

		public ScrollEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}
	}
}
