    /*
     * Encodes a CarStateList as a MessagePack array of one element, holding the CarStates list at
     * index 0, and decodes it back. Serialize writes nil for a null object; otherwise it writes
     * the header and lets ISerialize0 append the list through the resolver's formatter for
     * List<CarState>. Deserialize reads the header, takes index 0 as the list, skips anything
     * beyond it, and builds a new CarStateList with the list it read.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class CarStateListFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.CarStateList>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.CarStateList value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // The null case writes one nil byte and returns 1 without writing an array header.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 1;
                // The count written here must equal the number of values ISerialize0 appends,
                // which is one, or readers would misalign on the following data.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                // The offset is shared by ref, so after this call it points just past the list.
                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.SharedLogic.Modules.CarStateList value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {

                // How each CarState inside the list is encoded depends entirely on the formatter
                // the resolver returns for the list type; the call throws if the resolver has
                // none.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState>>().Serialize(ref bytes, offset, value.CarStates, formatterResolver);
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.SharedLogic.Modules.CarStateList Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // A nil marker means a null object, and exactly one byte is reported as read.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                var __CarStates__ = default(System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState>);
            
                // If the array has no elements, CarStates stays at its default of null; elements
                // past index 0 are skipped but their size is still added to offset.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 0:
                            __CarStates__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // The total includes the header bytes, so a caller can add readSize to its own
                // offset to reach the next value.
                readSize = offset - startOffset;
                var ____result = new global::DraviBex.SharedLogic.Modules.CarStateList();
                ____result.CarStates = __CarStates__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
