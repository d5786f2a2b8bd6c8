/*
 * Holds two formatters. One maps a single ChestSlotInfo to a four-element MessagePack array; the
 * other maps a ChestsSlotsState to an eight-element array. The state's element at index 3 is an
 * array of ChestSlotInfo values, which goes through the formatter the resolver returns for
 * ChestSlotInfo[]. Both formatters write their elements in a fixed order and read them back by
 * index, skipping unknown trailing elements and leaving missing ones at their defaults. The
 * ChestSlotInfo reader treats nil as an error, while the state reader turns nil into null.
 */
using MessagePack;
using System;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// Handles one chest slot: two flags, a tag string and an Int64 end timestamp, at positions 0
    /// to 3.
    /// </summary>
    public sealed class ChestSlotInfoFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.ChestSlotInfo>
    {
        /// <summary>
        /// Writes four elements with no nil branch. The matching Deserialize refuses a nil marker,
        /// so both sides expect every slot to be encoded as an array.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.ChestSlotInfo value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            var startOffset = offset;
            // A four-element header, then HasChest, IsOpening, ChestTag and OpenEndTimeStamp in
            // that order.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 4);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.HasChest);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.IsOpening);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.ChestTag, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.OpenEndTimeStamp);
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.ChestSlotInfo Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil marker raises InvalidOperationException instead of returning null, so every
            // slot position in the stream must hold an array.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) {throw new InvalidOperationException("typecode is null, struct not supported");}

            var startOffset = offset;
            // length comes from the stream. Elements it lacks keep their defaults: false, null or
            // 0.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            global::System.Boolean __HasChest__ = default(global::System.Boolean);
            global::System.Boolean __IsOpening__ = default(global::System.Boolean);
            global::System.String __ChestTag__ = default(global::System.String);
            global::System.Int64 __OpenEndTimeStamp__ = default(global::System.Int64);
            
            // Each pass adds the readSize set by the case that ran, then moves to the next index.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        __HasChest__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 1:
                        __IsOpening__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 2:
                        __ChestTag__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        __OpenEndTimeStamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    default:
                        // Elements beyond index 3 are stepped over with ReadNextBlock.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // Reports everything consumed from startOffset, the header included.
            readSize = offset - startOffset;

            var ____result = new global::DraviBex.SharedLogic.Modules.ChestSlotInfo();
            ____result.HasChest = __HasChest__;
            ____result.IsOpening = __IsOpening__;
            ____result.ChestTag = __ChestTag__;
            ____result.OpenEndTimeStamp = __OpenEndTimeStamp__;
            return ____result;
        }
    }

    /// <summary>
    /// Handles the whole slots state: counters, timestamps and the per-slot array, at eight fixed
    /// positions.
    /// </summary>
    public sealed class ChestsSlotsStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.ChestsSlotsState>
    {

        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.ChestsSlotsState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null state becomes the one-byte nil marker.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // The eight written elements match the header count declared here.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 8);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.CurrentChestOrderIndex);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.CurrentLapInChestMap);
            // Index 2 is LatTimeAdWatched. It is an Int64 and is read back with ReadInt64 in case
            // 2.
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.LatTimeAdWatched);
            // Index 3. The whole ChestSlotInfo[] is handed to the resolver's array formatter,
            // which writes it as one element of this outer array.
            offset += formatterResolver.GetFormatterWithVerify<global::DraviBex.SharedLogic.Modules.ChestSlotInfo[]>().Serialize(ref bytes, offset, value.ChestsSlotsInfo, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.LastTimeAdsChestRecieved);
            // Indexes 5 and 6 are the two Int32 counters. NextResetTimestamp follows as the last
            // element, at index 7.
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.SpeedUps);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.ChestsToday);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.NextResetTimestamp);
            // Returns the number of bytes written, counted from startOffset.
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.ChestsSlotsState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // Nil yields null and a readSize of 1, unlike the ChestSlotInfo reader above, which
            // throws.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // length may be anything the producer wrote. For example, a four-element array leaves
            // SpeedUps, ChestsToday and both later timestamps at 0.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            global::System.Int32 __CurrentChestOrderIndex__ = default(global::System.Int32);
            global::System.Int32 __CurrentLapInChestMap__ = default(global::System.Int32);
            global::System.Int64 __LatTimeAdWatched__ = default(global::System.Int64);
            // If the stream has no element at index 3, the slot array stays null.
            global::DraviBex.SharedLogic.Modules.ChestSlotInfo[] __ChestsSlotsInfo__ = default(global::DraviBex.SharedLogic.Modules.ChestSlotInfo[]);
            global::System.Int64 __LastTimeAdsChestRecieved__ = default(global::System.Int64);
            global::System.Int32 __SpeedUps__ = default(global::System.Int32);
            global::System.Int32 __ChestsToday__ = default(global::System.Int32);
            global::System.Int64 __NextResetTimestamp__ = default(global::System.Int64);
            
            // Each case sets readSize, and the increment uses it to step to the next element.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        __CurrentChestOrderIndex__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 1:
                        __CurrentLapInChestMap__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __LatTimeAdWatched__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 3:
                        // The array formatter from the resolver reads the nested slot array and
                        // reports its full size in readSize.
                        __ChestsSlotsInfo__ = formatterResolver.GetFormatterWithVerify<global::DraviBex.SharedLogic.Modules.ChestSlotInfo[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __LastTimeAdsChestRecieved__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 5:
                        __SpeedUps__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 6:
                        __ChestsToday__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 7:
                        __NextResetTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    default:
                        // Any index above 7 is skipped with ReadNextBlock.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize covers the header and every element read or skipped.
            readSize = offset - startOffset;

            // The result is built only after every element has been parsed.
            var ____result = new global::DraviBex.SharedLogic.Modules.ChestsSlotsState();
            ____result.CurrentChestOrderIndex = __CurrentChestOrderIndex__;
            ____result.CurrentLapInChestMap = __CurrentLapInChestMap__;
            ____result.LatTimeAdWatched = __LatTimeAdWatched__;
            ____result.ChestsSlotsInfo = __ChestsSlotsInfo__;
            ____result.LastTimeAdsChestRecieved = __LastTimeAdsChestRecieved__;
            ____result.SpeedUps = __SpeedUps__;
            ____result.ChestsToday = __ChestsToday__;
            ____result.NextResetTimestamp = __NextResetTimestamp__;
            return ____result;
        }
    }
}
