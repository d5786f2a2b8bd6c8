/*
 * Stores a ChipState as a five-element MessagePack array whose first element is always nil. The
 * four id strings follow at indexes 1 to 4. Deserialize has no case for index 0, so its default
 * branch skips that nil along with any element past index 4. The nil at the front keeps the string
 * positions in Serialize aligned with the case numbers in Deserialize.
 */
using MessagePack;
using System;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    public sealed class ChipStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.ChipState>
    {

        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.ChipState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null ChipState is written as the nil marker, and 1 is returned.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // Five elements are declared: the leading nil plus the four strings.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 5);
            // Index 0 is written as nil. Removing this write would shift ChipId to index 0, where
            // the reader would skip it, and would leave the header count one too high.
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            // Indexes 1 to 4 are ChipId, UpgradeId, InstanceId and CarId. All four go through the
            // resolver's String formatter.
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.ChipId, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.UpgradeId, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.InstanceId, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.CarId, formatterResolver);
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.ChipState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil marker at the top level gives null and a readSize of 1.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // length is taken from the stream. For example, a three-element array fills only
            // ChipId and UpgradeId.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            global::System.String __ChipId__ = default(global::System.String);
            global::System.String __UpgradeId__ = default(global::System.String);
            global::System.String __InstanceId__ = default(global::System.String);
            global::System.String __CarId__ = default(global::System.String);
            
            // offset grows by each element's reported size, including the size of the skipped nil
            // at index 0.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                // There is no case 0 in this switch, so the placeholder at index 0 falls to the
                // default branch.
                switch (i)
                {
                    case 1:
                        __ChipId__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __UpgradeId__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        __InstanceId__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __CarId__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        // This branch skips the index-0 nil and anything after index 4.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize is reset to the total bytes consumed from startOffset.
            readSize = offset - startOffset;

            var ____result = new global::DraviBex.SharedLogic.Modules.ChipState();
            ____result.ChipId = __ChipId__;
            ____result.UpgradeId = __UpgradeId__;
            ____result.InstanceId = __InstanceId__;
            ____result.CarId = __CarId__;
            return ____result;
        }
    }
}
