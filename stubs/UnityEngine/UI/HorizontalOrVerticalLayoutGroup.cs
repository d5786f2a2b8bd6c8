// Stand-in for Unity UI's HorizontalOrVerticalLayoutGroup: the settings of a row or column layout.
namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField]
		private float m_Spacing;

		[SerializeField]
		private bool m_ChildControlWidth = true;

		[SerializeField]
		private bool m_ChildForceExpandWidth = true;

		[SerializeField]
		private bool m_ChildForceExpandHeight = true;

		public float spacing
		{
			get { return m_Spacing; }
			// This setter only stores the spacing, while Unity also marks the layout for rebuild.
			set { m_Spacing = value; }
		}

		public bool childControlWidth
		{
			get { return m_ChildControlWidth; }
			set { m_ChildControlWidth = value; }
		}

		public bool childForceExpandWidth
		{
			get { return m_ChildForceExpandWidth; }
			set { m_ChildForceExpandWidth = value; }
		}

		public bool childForceExpandHeight
		{
			get { return m_ChildForceExpandHeight; }
			set { m_ChildForceExpandHeight = value; }
		}
	}
}
