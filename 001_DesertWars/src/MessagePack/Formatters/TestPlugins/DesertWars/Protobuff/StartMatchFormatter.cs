    /*
     * Encodes StartMatch as an empty MessagePack array, or nil for a null object, and decodes
     * either form. No fields are written, so a non-null StartMatch takes exactly one header byte.
     * Deserialize accepts arrays of any length, skipping every element, and always returns a new
     * StartMatch when the input is not nil.
     */
    using MessagePack;
    using TestPlugins.DesertWars.Protobuff;

    #pragma warning disable 219
    namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class StartMatchFormatter : IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.StartMatch>
        {
            public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.StartMatch value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // A null object writes only the nil marker.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 0;
                // Zero elements gives the 1-byte empty array header.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::TestPlugins.DesertWars.Protobuff.StartMatch value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // No values to write; the offset passes through unchanged.
                return offset;
            }
            #pragma warning restore 168

            public global::TestPlugins.DesertWars.Protobuff.StartMatch Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil decodes to null with readSize 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

            
                // Every element falls to the default case and is skipped by ReadNextBlock, so even
                // a non-empty array yields an empty StartMatch.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // Covers the header plus all skipped elements; 1 for the form Serialize writes.
                readSize = offset - startOffset;
                var ____result = new global::TestPlugins.DesertWars.Protobuff.StartMatch();
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
