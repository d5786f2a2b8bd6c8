// Stand-in for DOTween's UI module (DOTweenModuleUI): tweens on a RectTransform's anchored position.
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTweenModuleUI
	{
		/// <summary>Moves the anchored position's x to endValue, to whole numbers when snapping is set; y stays.</summary>
		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Register(new ValueTweener<float>(target, () => target.anchoredPosition.x,
				x =>
				{
					Vector2 position = target.anchoredPosition;
					position.x = snapping ? Mathf.Round(x) : x;
					target.anchoredPosition = position;
				}, endValue, duration, DOTween.LerpFloat));
		}
	}
}
