// Stand-in for Unity UI's ScrollRect: holds its content, viewport and scroll position; headless nothing is laid out, so the position is what was last set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField]
		private RectTransform m_Content;

		[SerializeField]
		private RectTransform m_Viewport;

		[SerializeField]
		private bool m_Vertical = true;

		private Vector2 m_NormalizedPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public RectTransform viewport
		{
			get { return m_Viewport; }
			set { m_Viewport = value; }
		}

		public bool vertical
		{
			get { return m_Vertical; }
			set { m_Vertical = value; }
		}

		/// <summary>The scroll position, 0 to 1 on each axis: (0, 0) is the bottom left.</summary>
		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set { m_NormalizedPosition = value; }
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { m_NormalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
		}

		/// <summary>Stops a drag's inertia; headless nothing is dragged, so nothing is moving.</summary>
		public void StopMovement()
		{
		}
	}
}
