// Stand-in for Unity's UnityEngine.RangeAttribute: an inspector slider's range; nothing reads it here.
namespace UnityEngine
{
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
