// Stand-in for Unity's UnityEngine.Canvas: draws nothing; keeps its sorting settings.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public int sortingOrder { get; set; }
	}
}
