using MessagePack;

namespace DraviBex.UniversalSerializer
{
	/// <summary>
	/// Serializes with MessagePack through the game's formatters.
	/// </summary>
	public static class Serializer
	{
		public static byte[] Serialize<T>(T value)
		{
			return MessagePackSerializer.Serialize(value, GeneratedFormatterResolver.Instance);
		}

		public static T Deserialize<T>(byte[] bytes)
		{
			return MessagePackSerializer.Deserialize<T>(bytes, GeneratedFormatterResolver.Instance);
		}
	}
}
