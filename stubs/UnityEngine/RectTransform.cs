// Stand-in for Unity's UnityEngine.RectTransform: a UI transform with anchors, pivot and size; its rect follows the parent's.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 _anchoredPosition;
		private Vector2 _sizeDelta = new Vector2(100f, 100f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		public enum Axis
		{
			Horizontal,
			Vertical
		}

		public Vector2 anchorMin
		{
			get { return _anchorMin; }
			set { _anchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return _anchorMax; }
			set { _anchorMax = value; }
		}

		/// <summary>
		/// Kept apart from the Transform's local position here; in Unity the two move together.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return _anchoredPosition; }
			set { _anchoredPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return _pivot; }
			set { _pivot = value; }
		}

		// The lower-left corner relative to the lower-left anchor; setting it keeps the upper-right corner.
		public Vector2 offsetMin
		{
			get { return _anchoredPosition - Scale(_sizeDelta, _pivot); }
			set
			{
				Vector2 change = value - offsetMin;
				_sizeDelta = _sizeDelta - change;
				_anchoredPosition = _anchoredPosition + Scale(change, new Vector2(1f - _pivot.x, 1f - _pivot.y));
			}
		}

		// The rectangle in local space around the pivot: the anchors' share of the parent's size plus sizeDelta.
		public Rect rect
		{
			get
			{
				Vector2 size = Size();
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 parentSize = ParentSize();
			if (axis == Axis.Horizontal)
			{
				_sizeDelta.x = size - parentSize.x * (_anchorMax.x - _anchorMin.x);
			}
			else
			{
				_sizeDelta.y = size - parentSize.y * (_anchorMax.y - _anchorMin.y);
			}
		}

		internal override void CopyLocalFrom(Transform source)
		{
			base.CopyLocalFrom(source);
			RectTransform rectSource = source as RectTransform;
			if (rectSource is not null)
			{
				_anchorMin = rectSource._anchorMin;
				_anchorMax = rectSource._anchorMax;
				_anchoredPosition = rectSource._anchoredPosition;
				_sizeDelta = rectSource._sizeDelta;
				_pivot = rectSource._pivot;
			}
		}

		private Vector2 Size()
		{
			Vector2 parentSize = ParentSize();
			return new Vector2(
				parentSize.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x,
				parentSize.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
		}

		private Vector2 ParentSize()
		{
			RectTransform parentRect = parentTransform as RectTransform;
			return parentRect is null ? Vector2.zero : parentRect.Size();
		}

		private static Vector2 Scale(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x * b.x, a.y * b.y);
		}
	}
}
