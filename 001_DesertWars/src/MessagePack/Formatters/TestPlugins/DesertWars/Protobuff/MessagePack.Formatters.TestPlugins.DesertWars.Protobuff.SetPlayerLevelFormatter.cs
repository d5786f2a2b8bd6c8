/*
 * Converts a SetPlayerLevel to and from a three-element MessagePack array with a nil filler at
 * position 0, Id at 1 and Level at 2, both as integers. Serialize and Deserialize must agree on
 * these positions, because nothing in the bytes names the properties.
 */
using MessagePack;

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
    public sealed class SetPlayerLevelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.SetPlayerLevel>
    {
        public SetPlayerLevelFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.SetPlayerLevel value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // The count 3 must equal the number of writes that follow, filler included; a mismatch
            // would misalign whatever the caller reads next.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 3);
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Id);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Level);
            return offset - startOffset;
        }

        public global::TestPlugins.DesertWars.Protobuff.SetPlayerLevel Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            int __Id__ = default(int);
            int __Level__ = default(int);

            // Example: with length 3, i=0 is skipped, i=1 sets Id and i=2 sets Level; with length
            // 2, Level stays 0.
            for (int i = 0; i < length; i++)
            {
                var key = i;
                switch (key)
                {
                    case 1:
                        __Id__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __Level__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            readSize = offset - startOffset;

            // Properties are assigned only after reading, so a null return can come only from the
            // nil check above.
            var ____result = new global::TestPlugins.DesertWars.Protobuff.SetPlayerLevel();
            ____result.Id = __Id__;
            ____result.Level = __Level__;
            return ____result;
        }
    }


}
