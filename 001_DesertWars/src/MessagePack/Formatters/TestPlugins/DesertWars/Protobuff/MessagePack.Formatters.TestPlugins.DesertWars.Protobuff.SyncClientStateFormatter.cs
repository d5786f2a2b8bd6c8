/*
 * Converts a SyncClientState to and from a one-element MessagePack array holding LastSerialNumber
 * as an integer. Unlike the other formatters here that carry properties, it has no nil filler, so
 * the value sits at position 0.
 */
using MessagePack;

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
    public sealed class SyncClientStateFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.SyncClientState>
    {
        public SyncClientStateFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.SyncClientState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // One element and no filler, so LastSerialNumber is written straight after the header.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 1);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.LastSerialNumber);
            return offset - startOffset;
        }

        public global::TestPlugins.DesertWars.Protobuff.SyncClientState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            int __LastSerialNumber__ = default(int);

            for (int i = 0; i < length; i++)
            {
                var key = i;
                switch (key)
                {
                    // Position 0 holds the data here, so case 0 reads it instead of skipping it.
                    // An empty array leaves LastSerialNumber at 0, and any extra elements fall to
                    // the default branch.
                    case 0:
                        __LastSerialNumber__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            // Covers the header and every element, whether read or skipped.
            readSize = offset - startOffset;

            var ____result = new global::TestPlugins.DesertWars.Protobuff.SyncClientState();
            ____result.LastSerialNumber = __LastSerialNumber__;
            return ____result;
        }
    }


}
