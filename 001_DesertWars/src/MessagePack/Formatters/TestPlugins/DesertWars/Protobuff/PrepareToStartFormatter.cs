    /*
     * Encodes PrepareToStart as a one-element MessagePack array holding StartMatchDelay as a
     * 32-bit integer, and decodes the same layout. Serialize writes nil for a null object, or else
     * the header and the integer. Deserialize reads index 0 into StartMatchDelay, skips anything
     * after it and builds a new PrepareToStart from that value.
     */
    using MessagePack;
    using TestPlugins.DesertWars.Protobuff;

    #pragma warning disable 219
    namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class PrepareToStartFormatter : IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.PrepareToStart>
        {
            public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.PrepareToStart value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // Null is written as one nil byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 1;
                // The header declares one element, the delay value.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::TestPlugins.DesertWars.Protobuff.PrepareToStart value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // Index 0 is the delay; for example, a value of 3 fits the 1-byte small-integer
                // form, making the whole message 2 bytes with the header.
                offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.StartMatchDelay);
                return offset;
            }
            #pragma warning restore 168

            public global::TestPlugins.DesertWars.Protobuff.PrepareToStart Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil gives null and readSize 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                // If the array is empty, the delay stays 0.
                var __StartMatchDelay__ = default(int);
            
                // Only index 0 is read; further elements are skipped with ReadNextBlock but still
                // advance offset.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // ReadInt32 reports through readSize how many bytes the integer used.
                            __StartMatchDelay__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // For the 2-byte example above, readSize is 2.
                readSize = offset - startOffset;
                var ____result = new global::TestPlugins.DesertWars.Protobuff.PrepareToStart();
                ____result.StartMatchDelay = __StartMatchDelay__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
