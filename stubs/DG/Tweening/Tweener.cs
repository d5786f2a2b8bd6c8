// Stand-in for DOTween's Tweener: a tween that moves one value from its start to an end value.
namespace DG.Tweening
{
	public abstract class Tweener : Tween
	{
		// The object whose value the tween moves, or null when the tween only has a getter and setter.
		internal object target;

		internal override bool HasDestroyedTarget()
		{
			// A destroyed Unity object still exists as a reference but compares equal to null.
			UnityEngine.Object unityObject = target as UnityEngine.Object;
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}
	}
}
