namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// The serializer of the shared logic: the game's one serializer, under the name that the
	/// shared logic's files know it by.
	/// </summary>
	public static class Serializer
	{
		public static byte[] Serialize<T>(T value)
		{
			return UniversalSerializer.Serializer.Serialize(value);
		}

		public static T Deserialize<T>(byte[] bytes)
		{
			return UniversalSerializer.Serializer.Deserialize<T>(bytes);
		}
	}
}
