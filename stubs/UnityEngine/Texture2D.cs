// Stand-in for Unity's UnityEngine.Texture2D: keeps its size and the pixels set on it; nothing is drawn.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private readonly int _width;
		private readonly int _height;
		private Color[] _pixels;

		private Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
			_pixels = new Color[width * height];
		}

		public void SetPixels(Color[] colors)
		{
			_pixels = (Color[])colors.Clone();
		}

		// Uploads to the graphics card in Unity; there is none here.
		public void Apply()
		{
		}
	}
}
