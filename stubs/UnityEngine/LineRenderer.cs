// Stand-in for Unity's UnityEngine.LineRenderer: draws nothing; keeps the line's points.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref _positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			_positions[index] = position;
		}
	}
}
