// Stand-in for DOTween's delegates: the callback a tween fires, and the getter and setter a tween reads and writes its value through.
namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}
