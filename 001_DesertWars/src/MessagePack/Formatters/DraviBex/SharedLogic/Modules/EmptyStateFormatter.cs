    /*
     * Writes and reads EmptyState as a MessagePack array with no elements, or nil when the object
     * is null. Serialize emits only the array header, and ISerialize0 appends nothing. Deserialize
     * accepts an array of any length, skips every element it finds and always returns a new
     * EmptyState, so a longer array still decodes to an empty object.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class EmptyStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.EmptyState>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.EmptyState value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // Null is written as a single nil byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 0;
                // A count of 0 produces a 1-byte empty array header, so a non-null EmptyState
                // always occupies exactly one byte.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.SharedLogic.Modules.EmptyState value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // No fields are written; offset is returned unchanged.
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.SharedLogic.Modules.EmptyState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil input returns null and reports 1 byte read.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

            
                // With no known indices, every element lands in the default branch and is skipped
                // by ReadNextBlock, whose size still advances offset.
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
                
                // For the usual empty array this is 1, just the header byte.
                readSize = offset - startOffset;
                var ____result = new global::DraviBex.SharedLogic.Modules.EmptyState();
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
