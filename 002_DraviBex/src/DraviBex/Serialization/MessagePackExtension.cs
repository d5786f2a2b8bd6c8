using DraviBex.UniversalSerializer;

namespace DraviBex.Serialization
{
	public static class MessagePackExtension
	{
		/// <summary>
		/// A deep copy, made by a round trip through the serializer.
		/// </summary>
		public static T Clone<T>(T value)
		{
			return Serializer.Deserialize<T>(Serializer.Serialize(value));
		}

		public static T CloneMessagePackObject<T>(this object owner, T value)
		{
			return Clone(value);
		}
	}
}
