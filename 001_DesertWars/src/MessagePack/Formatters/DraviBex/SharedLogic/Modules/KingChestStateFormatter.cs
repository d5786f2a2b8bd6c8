/*
 * Maps a KingChestState onto a four-element MessagePack array and back. The elements are three
 * Int32 values (Stars, CurrentChestOrderIndex, CurrentLapInChestMap) followed by one Int64
 * timestamp. Deserialize assigns by index, skips extra elements and leaves absent ones at 0. The
 * write order and the case numbers must therefore stay in step.
 */
using MessagePack;
using System;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    public sealed class KingChestStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.KingChestState>
    {

        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.KingChestState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null state is written as the nil marker, and 1 is returned.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // Four elements follow this one-byte fixarray header.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 4);
            // Indexes 0 to 2 are the Int32 values Stars, CurrentChestOrderIndex and
            // CurrentLapInChestMap, in that order.
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Stars);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.CurrentChestOrderIndex);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.CurrentLapInChestMap);
            // Index 3 is the only Int64. It is read back with ReadInt64 in case 3.
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.AddStarsAllowedTimeStamp);
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.KingChestState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // Nil gives null and a readSize of 1.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // The count read here decides how many elements the loop visits.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // Defaults apply to whatever the stream omits. For example, a two-element array leaves
            // CurrentLapInChestMap and AddStarsAllowedTimeStamp at 0.
            global::System.Int32 __Stars__ = default(global::System.Int32);
            global::System.Int32 __CurrentChestOrderIndex__ = default(global::System.Int32);
            global::System.Int32 __CurrentLapInChestMap__ = default(global::System.Int32);
            global::System.Int64 __AddStarsAllowedTimeStamp__ = default(global::System.Int64);
            
            // Each pass adds the element size reported by the case before moving to the next
            // index.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        __Stars__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 1:
                        __CurrentChestOrderIndex__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __CurrentLapInChestMap__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 3:
                        __AddStarsAllowedTimeStamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    default:
                        // Elements past index 3 are skipped with ReadNextBlock.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize now covers the header and every element read or skipped.
            readSize = offset - startOffset;

            // The result is created after the loop and filled from the collected locals.
            var ____result = new global::DraviBex.SharedLogic.Modules.KingChestState();
            ____result.Stars = __Stars__;
            ____result.CurrentChestOrderIndex = __CurrentChestOrderIndex__;
            ____result.CurrentLapInChestMap = __CurrentLapInChestMap__;
            ____result.AddStarsAllowedTimeStamp = __AddStarsAllowedTimeStamp__;
            return ____result;
        }
    }
}
