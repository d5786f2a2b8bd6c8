// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle by position and size.
namespace UnityEngine
{
	public struct Rect
	{
		private float _x;
		private float _y;
		private float _width;
		private float _height;

		public Rect(float x, float y, float width, float height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public float x
		{
			get { return _x; }
			set { _x = value; }
		}

		public float y
		{
			get { return _y; }
			set { _y = value; }
		}

		public float width
		{
			get { return _width; }
			set { _width = value; }
		}

		public float height
		{
			get { return _height; }
			set { _height = value; }
		}
	}
}
