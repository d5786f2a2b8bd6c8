/*
 * Builds static lookup tables between an enum's member names and their byte values, once per T; a
 * non-enum T leaves both tables empty. An unknown name maps to 0 and an unknown byte to null.
 */
using System;
using System.Collections.Generic;

public static class EnumStringByte<T>
{
	private static Dictionary<string, byte> _stringToByte;
	private static Dictionary<byte, string> _byteToString;

	static EnumStringByte()
	{
		_stringToByte = new Dictionary<string, byte>();
		_byteToString = new Dictionary<byte, string>();
		if (typeof(T).IsEnum)
		{
			foreach (object value in Enum.GetValues(typeof(T)))
			{
				_stringToByte[value.ToString()] = (byte)value;
				_byteToString[(byte)value] = (value.ToString());
			}
		}
	}

	public static byte ToByte(string carId)
	{
		if (!_stringToByte.ContainsKey(carId))
		{
			return 0;
		}
		return _stringToByte[carId];
	}

	public static string ToString(byte carId)
	{
		if (!_byteToString.ContainsKey(carId))
		{
			return null;
		}
		return _byteToString[carId];
	}
}
