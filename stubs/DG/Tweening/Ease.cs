// Stand-in for DOTween's Ease: the easing curves the game's tweens use.
namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutQuad
	}
}
