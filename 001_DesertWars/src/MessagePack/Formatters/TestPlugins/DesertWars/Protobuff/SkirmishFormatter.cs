    /*
     * Encodes Skirmish as a two-element MessagePack array: a nil at index 0 and WarmupDuration as
     * a 32-bit integer at index 1. Serialize writes the header, the nil and the integer in that
     * order. Deserialize has no case for index 0, so the nil is skipped, and it reads
     * WarmupDuration from index 1; extra indices are skipped, and a missing index 1 leaves the
     * value at 0.
     */
    using MessagePack;
    using TestPlugins.DesertWars.Protobuff;

    #pragma warning disable 219
    namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class SkirmishFormatter : IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.Skirmish>
        {
            public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.Skirmish value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // A null object is written as a single nil byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 2;
                // Two elements are declared: the nil placeholder and WarmupDuration.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::TestPlugins.DesertWars.Protobuff.Skirmish value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // The nil fills slot 0 so that WarmupDuration sits at index 1, the index
                // Deserialize reads.
                offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
                // For example, a duration of 5 takes 1 byte, so a non-null Skirmish encodes to 3
                // bytes: header, nil and value.
                offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.WarmupDuration);
                return offset;
            }
            #pragma warning restore 168

            public global::TestPlugins.DesertWars.Protobuff.Skirmish Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil yields null and a readSize of 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                var __WarmupDuration__ = default(int);
            
                // Index 0 and any index above 1 go to the default branch and are skipped.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 1:
                            // The integer's byte size comes back through readSize and is added to
                            // offset below.
                            __WarmupDuration__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // With the 3-byte example above, readSize is 3.
                readSize = offset - startOffset;
                var ____result = new global::TestPlugins.DesertWars.Protobuff.Skirmish();
                ____result.WarmupDuration = __WarmupDuration__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
