/*
 * Converts a ChipModuleState to and from a one-element MessagePack array whose only element is the
 * list of ChipState values. The list is encoded and decoded by the formatter the resolver returns
 * for List<ChipState>. Deserialize reads by position: index 0 fills ChipStates, and anything after
 * it is skipped.
 */
using MessagePack;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    public sealed class ChipModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.ChipModuleState>
    {

        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.ChipModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // Null is written as the single-byte nil marker.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // A one-element array header, so the list sits at index 0.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 1);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.ChipState>>().Serialize(ref bytes, offset, value.ChipStates, formatterResolver);
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.ChipModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // length is read from the stream. A zero-length array leaves ChipStates null.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.ChipState> __ChipStates__ = default(System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.ChipState>);
            
            // offset advances by the readSize that the list formatter or ReadNextBlock reports.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        __ChipStates__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.ChipState>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        // Any element after index 0 is skipped whole.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize becomes the total span consumed, header included.
            readSize = offset - startOffset;

            var ____result = new global::DraviBex.SharedLogic.Modules.ChipModuleState();
            ____result.ChipStates = __ChipStates__;
            return ____result;
        }
    }
}
