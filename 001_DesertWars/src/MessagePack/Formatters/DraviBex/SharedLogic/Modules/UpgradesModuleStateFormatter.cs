    /*
     * Encodes UpgradesModuleState as a three-element MessagePack array: index 0 is always written
     * as nil, index 1 holds CurrentUpgrade as a string, and index 2 holds UpgradeBeginTimestamp as
     * a 64-bit integer. Deserialize reads by the same indices; it has no case for index 0, so that
     * slot falls through to the skipping branch. Keeping the values at indices 1 and 2 means the
     * positions on both sides have to stay in step even though slot 0 carries no data.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class UpgradesModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.UpgradesModuleState>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.UpgradesModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // A null state is written as one nil byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 3;
                // The count of 3 includes the nil slot at index 0, so it matches the three writes
                // in ISerialize0.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.SharedLogic.Modules.UpgradesModuleState value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // Index 0 is filled with a nil so that the next two values land at indices 1 and
                // 2.
                offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
                // The string is written by the resolver's string formatter; a null CurrentUpgrade
                // is passed to that formatter as is.
                offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.CurrentUpgrade, formatterResolver);
                // Index 2 is a 64-bit integer, read back with ReadInt64 below.
                offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.UpgradeBeginTimestamp);
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.SharedLogic.Modules.UpgradesModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil decodes to null with readSize 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                var __CurrentUpgrade__ = default(string);
                var __UpgradeBeginTimestamp__ = default(long);
            
                // Index 0 hits the default branch and is skipped, so the nil there is consumed
                // without being stored; indices 3 and up are skipped the same way. If the array
                // ends early, the fields keep null and 0.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 1:
                            __CurrentUpgrade__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        case 2:
                            __UpgradeBeginTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // The byte count runs from the array header to the end of the last element read or
                // skipped.
                readSize = offset - startOffset;
                var ____result = new global::DraviBex.SharedLogic.Modules.UpgradesModuleState();
                ____result.CurrentUpgrade = __CurrentUpgrade__;
                ____result.UpgradeBeginTimestamp = __UpgradeBeginTimestamp__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
