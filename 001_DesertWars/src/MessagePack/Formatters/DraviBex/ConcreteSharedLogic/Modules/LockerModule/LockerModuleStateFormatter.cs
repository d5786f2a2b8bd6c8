    /*
     * Converts a LockerModuleState to and from MessagePack bytes as an array of one element, whose
     * slot 0 holds the UnlockedLockers string list. Serialize writes a nil for a null object, and
     * otherwise writes an array header followed by the list, which ISerialize0 appends through the
     * List<string> formatter the resolver supplies. Deserialize reads the array by position, fills
     * a new object and reports in readSize how many bytes it consumed, so that an outer formatter
     * can step past this value.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.ConcreteSharedLogic.Modules.LockerModule
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class LockerModuleStateFormatter : IMessagePackFormatter<global::DraviBex.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // A null state becomes a single nil byte with no array after it, which is why
                // Deserialize checks IsNil before reading any header.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 1;
                // keysSize is 1, which fits the one-byte fixed array header form; that form holds
                // counts from 0 to 15.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                // ISerialize0 moves offset forward through its ref parameter, so the size returned
                // below is measured from startOffset and does not use the call's return value.
                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {

                // GetFormatterWithVerify throws when the resolver has no formatter for
                // List<string>; a null UnlockedLockers is handed to that formatter unchanged.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<string>>().Serialize(ref bytes, offset, value.UnlockedLockers, formatterResolver);
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil input yields null with readSize 1, which matches the single byte that
                // Serialize writes for a null state.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                var __UnlockedLockers__ = default(System.Collections.Generic.List<string>);
            
                // Elements are matched by position. Index 0 is the list, and any extra elements
                // from a longer array go through ReadNextBlock, so their bytes are still counted.
                // An empty array leaves UnlockedLockers null.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 0:
                            __UnlockedLockers__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<string>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // readSize spans the header plus every element; for example, a 1-byte header
                // followed by a 10-byte list gives 11.
                readSize = offset - startOffset;
                var ____result = new global::DraviBex.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState();
                ____result.UnlockedLockers = __UnlockedLockers__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
