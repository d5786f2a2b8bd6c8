/*
 * Converts a RegisterDeath to and from a three-element MessagePack array holding a nil filler,
 * KillerId and VictimId. Deserialize matches elements to properties by their position.
 */
using MessagePack;

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
    public sealed class RegisterDeathFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.RegisterDeath>
    {
        public RegisterDeathFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.RegisterDeath value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null value is written as one nil byte rather than an empty array, so Deserialize
            // can tell the two apart and return null.
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // Example: any non-null value gets one header byte for 3 elements and one filler byte,
            // then the two integers, so the returned size is 2 plus their encoded sizes.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 3);
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.KillerId);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.VictimId);
            return offset - startOffset;
        }

        public global::TestPlugins.DesertWars.Protobuff.RegisterDeath Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            int __KillerId__ = default(int);
            int __VictimId__ = default(int);

            // Example: an incoming array of length 2 has only positions 0 and 1, so KillerId is
            // read and VictimId stays 0.
            for (int i = 0; i < length; i++)
            {
                var key = i;
                switch (key)
                {
                    case 1:
                        __KillerId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __VictimId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        // Skips position 0 and anything beyond 2 by the element's full encoded
                        // size.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            readSize = offset - startOffset;

            var ____result = new global::TestPlugins.DesertWars.Protobuff.RegisterDeath();
            ____result.KillerId = __KillerId__;
            ____result.VictimId = __VictimId__;
            return ____result;
        }
    }


}
