// Stand-in for Unity UI's GridLayoutGroup: the settings of a grid layout (cell size, spacing, cells per row or column).
namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField]
		private Vector2 m_CellSize = new Vector2(100f, 100f);

		[SerializeField]
		private Vector2 m_Spacing = Vector2.zero;

		[SerializeField]
		private int m_ConstraintCount = 2;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		/// <summary>How many cells a row or column holds; at least 1.</summary>
		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = Mathf.Max(1, value); }
		}
	}
}
