/*
 * Converts a Rejoin, which carries no properties here, to and from an empty MessagePack array.
 * Deserialize accepts an array of any length, skips every element and returns a fresh object.
 */
using MessagePack;

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
    public sealed class RejoinFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.Rejoin>
    {
        public RejoinFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.Rejoin value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // A count of 0 gives a single header byte, so a non-null Rejoin takes one byte, the
            // same as a null one.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 0);

            return offset - startOffset;
        }

        public global::TestPlugins.DesertWars.Protobuff.Rejoin Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            // With no known positions, every element goes through the default branch. That branch
            // keeps offset in step, so readSize still covers the whole array.
            for (int i = 0; i < length; i++)
            {
                var key = i;
                switch (key)
                {
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            readSize = offset - startOffset;

            var ____result = new global::TestPlugins.DesertWars.Protobuff.Rejoin();
            return ____result;
        }
    }


}
