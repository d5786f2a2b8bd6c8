    /*
     * Writes InitPlayer as an empty MessagePack array, or nil when the object is null, and reads
     * either form back. The object carries no serialized fields, so a non-null value always
     * encodes to a single header byte. Deserialize accepts an array of any length, skips its
     * elements and returns a new InitPlayer.
     */
    using MessagePack;
    using TestPlugins.DesertWars.Protobuff;

    #pragma warning disable 219
    namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class InitPlayerFormatter : IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.InitPlayer>
        {
            public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.InitPlayer value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // Null becomes a 1-byte nil.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 0;
                // A count of 0 writes the 1-byte empty array header.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::TestPlugins.DesertWars.Protobuff.InitPlayer value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // Nothing is appended; offset is unchanged.
                return offset;
            }
            #pragma warning restore 168

            public global::TestPlugins.DesertWars.Protobuff.InitPlayer Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // A nil marker decodes to null with readSize 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

            
                // No index has a case, so every element is skipped with ReadNextBlock, and its
                // size is still added so offset stays in step.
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
                
                // For the empty array produced by Serialize this comes to 1.
                readSize = offset - startOffset;
                var ____result = new global::TestPlugins.DesertWars.Protobuff.InitPlayer();
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
