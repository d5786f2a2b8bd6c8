// Stand-in for Unity's UnityEngine.CanvasGroup: keeps the alpha and the interaction flags of a UI group.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		private float _alpha = 1f;

		public float alpha
		{
			get { return _alpha; }
			set { _alpha = Mathf.Clamp01(value); }
		}

		public bool blocksRaycasts { get; set; } = true;

		public bool interactable { get; set; } = true;
	}
}
