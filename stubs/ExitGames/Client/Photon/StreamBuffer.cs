// Stand-in for Photon's ExitGames.Client.Photon.StreamBuffer: the byte stream that a registered custom type is written to and read from.
using System;

namespace ExitGames.Client.Photon
{
	public class StreamBuffer
	{
		private byte[] _buffer;
		private int _length;
		private int _position;

		public StreamBuffer(int size = 0)
		{
			_buffer = new byte[size];
		}

		// A stream that reads the given bytes from the start.
		public StreamBuffer(byte[] buf)
		{
			_buffer = buf;
			_length = buf.Length;
		}

		// Reads up to count bytes at the current position; returns how many were read.
		public int Read(byte[] buffer, int dstOffset, int count)
		{
			int read = Math.Min(count, _length - _position);
			if (read <= 0)
			{
				return 0;
			}
			Array.Copy(_buffer, _position, buffer, dstOffset, read);
			_position += read;
			return read;
		}

		// Writes count bytes at the current position, growing the stream as needed.
		public void Write(byte[] buffer, int srcOffset, int count)
		{
			int end = _position + count;
			if (end > _buffer.Length)
			{
				Array.Resize(ref _buffer, Math.Max(end, _buffer.Length * 2));
			}
			Array.Copy(buffer, srcOffset, _buffer, _position, count);
			_position = end;
			_length = Math.Max(_length, end);
		}

		internal byte[] ToArray()
		{
			byte[] bytes = new byte[_length];
			Array.Copy(_buffer, bytes, _length);
			return bytes;
		}
	}
}
