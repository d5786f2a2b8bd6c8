    /*
     * Serializes WeaponsModuleState as a one-element MessagePack array carrying the WeaponStates
     * list. The list and each item in it are encoded by the formatter the resolver returns for
     * List<WeaponState>; this class only frames the list and puts it back into a new
     * WeaponsModuleState on read. Deserialize skips anything after index 0 and reports in readSize
     * the bytes consumed.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class WeaponsModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.WeaponsModuleState>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.WeaponsModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // A null state writes only a nil byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 1;
                // One element follows: the list.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                // The shared ref offset ends just past the list once this call returns.
                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.SharedLogic.Modules.WeaponsModuleState value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {

                // The resolver must supply a formatter for List<WeaponState>, or
                // GetFormatterWithVerify throws; a null list is passed to it as is.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.WeaponState>>().Serialize(ref bytes, offset, value.WeaponStates, formatterResolver);
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.SharedLogic.Modules.WeaponsModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil input returns null and reports 1 byte.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                var __WeaponStates__ = default(System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.WeaponState>);
            
                // An empty array leaves WeaponStates null; any element past index 0 is skipped but
                // still counted in offset.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 0:
                            __WeaponStates__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.WeaponState>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // The byte count covers the header plus every element read or skipped.
                readSize = offset - startOffset;
                var ____result = new global::DraviBex.SharedLogic.Modules.WeaponsModuleState();
                ____result.WeaponStates = __WeaponStates__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
