/*
 * Converts a RespawnUnit to and from a two-element MessagePack array: a nil filler at position 0
 * and UnitId as an integer at position 1, read back by position.
 */
using MessagePack;

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
    public sealed class RespawnUnitFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.RespawnUnit>
    {
        public RespawnUnitFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.RespawnUnit value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // Two elements, the filler and UnitId. The one-byte fixed header is valid only for
            // counts up to 15.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 2);
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.UnitId);
            return offset - startOffset;
        }

        public global::TestPlugins.DesertWars.Protobuff.RespawnUnit Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            int __UnitId__ = default(int);

            // Example: length 1 means only the filler is present, so UnitId stays 0; length 4
            // reads UnitId at position 1 and skips positions 2 and 3.
            for (int i = 0; i < length; i++)
            {
                var key = i;
                switch (key)
                {
                    case 1:
                        __UnitId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            // The reported size spans the header and every element, skipped ones included.
            readSize = offset - startOffset;

            var ____result = new global::TestPlugins.DesertWars.Protobuff.RespawnUnit();
            ____result.UnitId = __UnitId__;
            return ____result;
        }
    }


}
