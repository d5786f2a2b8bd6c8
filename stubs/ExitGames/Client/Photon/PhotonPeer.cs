// Stand-in for Photon's ExitGames.Client.Photon.PhotonPeer: the registry of custom types, whose values cross the
// (in-process) network through the registered delegates.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class PhotonPeer
	{
		private sealed class CustomType
		{
			internal byte Code;
			internal SerializeStreamMethod Serialize;
			internal DeserializeStreamMethod Deserialize;
		}

		private static readonly Dictionary<Type, CustomType> CustomTypes = new Dictionary<Type, CustomType>();

		// False when the type or the code is registered already, as in Photon.
		public static bool RegisterType(Type customType, byte code, SerializeStreamMethod serializeMethod, DeserializeStreamMethod deserializeMethod)
		{
			if (customType == null || serializeMethod == null || deserializeMethod == null || CustomTypes.ContainsKey(customType))
			{
				return false;
			}
			foreach (CustomType registered in CustomTypes.Values)
			{
				if (registered.Code == code)
				{
					return false;
				}
			}
			CustomTypes[customType] = new CustomType { Code = code, Serialize = serializeMethod, Deserialize = deserializeMethod };
			return true;
		}

		// What the other side of the network gets for a value: a value of a registered type is written with its
		// serialize delegate and read back with its deserialize delegate (a new instance); any other value as it is.
		internal static object Transfer(object value)
		{
			CustomType customType;
			if (value == null || !CustomTypes.TryGetValue(value.GetType(), out customType))
			{
				return value;
			}
			StreamBuffer outStream = new StreamBuffer();
			short length = customType.Serialize(outStream, value);
			return customType.Deserialize(new StreamBuffer(outStream.ToArray()), length);
		}
	}
}
