// Stand-in for Unity's UnityEngine.Resolution: a display resolution.
namespace UnityEngine
{
	public struct Resolution
	{
		private readonly int _width;

		internal Resolution(int width)
		{
			_width = width;
		}

		public int width
		{
			get { return _width; }
		}
	}
}
