/*
 * MessagePack state for one career step. Copy is shallow, which is enough for a string and a bool.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class CareerStepState
	{
		[Key(0)]
		public string Id;

		[Key(1)]
		public bool Claimed;

		public CareerStepState Copy()
		{
			return MemberwiseClone() as CareerStepState;
		}
	}
}
