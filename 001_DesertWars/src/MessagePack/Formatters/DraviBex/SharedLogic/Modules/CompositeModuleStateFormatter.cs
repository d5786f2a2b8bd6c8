    /*
     * Serializes a CompositeModuleState as a one-element MessagePack array whose only slot is
     * ModulesDict, a map from string keys to raw byte arrays. The values stay opaque byte blobs
     * here; this formatter only passes the dictionary to the resolver's Dictionary<string, byte[]>
     * formatter and never reads inside them. Deserialize mirrors Serialize by position and returns
     * a new state object, with readSize set to the bytes consumed.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class CompositeModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.CompositeModuleState>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.CompositeModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // A null state writes only the nil marker, which takes 1 byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 1;
                // The array header declares one element, matching the single dictionary written
                // next.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.SharedLogic.Modules.CompositeModuleState value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {

                // The whole dictionary, including each byte[] value, is written by the resolver's
                // formatter; GetFormatterWithVerify throws if no formatter for this type is
                // registered.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, byte[]>>().Serialize(ref bytes, offset, value.ModulesDict, formatterResolver);
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.SharedLogic.Modules.CompositeModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil decodes to null with a read size of 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                var __ModulesDict__ = default(System.Collections.Generic.Dictionary<string, byte[]>);
            
                // Only index 0 is understood; a longer array has its extra elements skipped with
                // ReadNextBlock, and an empty array leaves ModulesDict null.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 0:
                            __ModulesDict__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, byte[]>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    // Each pass adds the size of the element just read or skipped, so offset
                    // always sits at the next element's start.
                    offset += readSize;
                }
                
                // The reported size runs from the first header byte to the end of the last
                // element.
                readSize = offset - startOffset;
                var ____result = new global::DraviBex.SharedLogic.Modules.CompositeModuleState();
                ____result.ModulesDict = __ModulesDict__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
