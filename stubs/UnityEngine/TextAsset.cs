// Stand-in for Unity's UnityEngine.TextAsset: the text of a file that Resources.Load read.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string _text;

		internal TextAsset(string text)
		{
			_text = text;
		}

		public string text
		{
			get { return _text; }
		}
	}
}
