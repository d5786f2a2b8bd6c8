    /*
     * Reads and writes WeaponState as a MessagePack array of three elements: a nil at index 0,
     * WeaponId at index 1 and UpgradeId at index 2, both strings. Serialize writes the header and
     * then the three values in order. Deserialize walks the array by index, stores the two
     * strings, skips index 0 and any index above 2, and returns a new WeaponState built from them.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class WeaponStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.WeaponState>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.WeaponState value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // Null is encoded as the single nil marker.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 3;
                // Three elements are declared to match the nil plus the two strings written next.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.SharedLogic.Modules.WeaponState value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // The nil fills slot 0 so that WeaponId lands at index 1, where Deserialize looks
                // for it.
                offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
                // Both strings go through the resolver's string formatter, in the order WeaponId,
                // UpgradeId; swapping these lines would swap the two properties on read.
                offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.WeaponId, formatterResolver);
                offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.UpgradeId, formatterResolver);
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.SharedLogic.Modules.WeaponState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil gives null and a readSize of 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                var __WeaponId__ = default(string);
                var __UpgradeId__ = default(string);
            
                // Slot 0 is not matched by any case and is skipped with ReadNextBlock. An array
                // shorter than 3 leaves the missing strings null, and a longer one has its extra
                // elements skipped.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 1:
                            __WeaponId__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        case 2:
                            __UpgradeId__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    // Each element's size, whether read or skipped, moves offset to the next
                    // element.
                    offset += readSize;
                }
                
                // Reported size includes the header and all three elements.
                readSize = offset - startOffset;
                var ____result = new global::DraviBex.SharedLogic.Modules.WeaponState();
                ____result.WeaponId = __WeaponId__;
                ____result.UpgradeId = __UpgradeId__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
