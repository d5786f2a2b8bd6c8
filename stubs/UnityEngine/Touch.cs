// Stand-in for Unity's UnityEngine.Touch: one finger on the screen.
namespace UnityEngine
{
	public struct Touch
	{
		private int _fingerId;

		public int fingerId
		{
			get { return _fingerId; }
		}
	}
}
