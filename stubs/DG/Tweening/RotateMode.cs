// Stand-in for DOTween's RotateMode: how a rotation tween turns; the game only adds a rotation around the local axes.
namespace DG.Tweening
{
	public enum RotateMode
	{
		LocalAxisAdd
	}
}
