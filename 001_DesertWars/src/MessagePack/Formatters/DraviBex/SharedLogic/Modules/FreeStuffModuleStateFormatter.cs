/*
 * Converts a FreeStuffModuleState to and from a six-element MessagePack array in which every
 * element is an Int64 timestamp. The order is: daily chest, daily hard, ads chest, ads hard money,
 * daily soft, ads soft money. Serialize writes the six with MessagePackBinary, and Deserialize
 * reads them back by index with ReadInt64. The two methods must keep the same order, because all
 * six values share one type, so a swapped order would not fail to read but would silently put
 * times into the wrong properties.
 */
using MessagePack;
using System;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    public sealed class FreeStuffModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.FreeStuffModuleState>
    {

        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.FreeStuffModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // Null becomes the one-byte nil marker.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // The header count of six matches the six writes that follow.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 6);
            // Indexes 0 and 1 hold the two daily allowances for chest and hard money.
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.AllowedDailyChestTimestamp);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.AllowedDailyHardTimestamp);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.LastAdsChestTimestamp);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.LastAdsHardMoneyTimestamp);
            // The soft-money daily timestamp is at index 4, after both ads entries. It is not next
            // to the other daily values.
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.AllowedDailySoftTimestamp);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.LastAdsSoftMoneyTimestamp);
            // Returns the bytes written from startOffset.
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.FreeStuffModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil marker gives null and counts as one byte.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // The element count comes from the stream and may be below or above six.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // Missing elements stay 0. For example, a four-element array leaves
            // AllowedDailySoftTimestamp and LastAdsSoftMoneyTimestamp at 0.
            global::System.Int64 __AllowedDailyChestTimestamp__ = default(global::System.Int64);
            global::System.Int64 __AllowedDailyHardTimestamp__ = default(global::System.Int64);
            global::System.Int64 __LastAdsChestTimestamp__ = default(global::System.Int64);
            global::System.Int64 __LastAdsHardMoneyTimestamp__ = default(global::System.Int64);
            global::System.Int64 __AllowedDailySoftTimestamp__ = default(global::System.Int64);
            global::System.Int64 __LastAdsSoftMoneyTimestamp__ = default(global::System.Int64);
            
            // The increment uses the readSize from ReadInt64 or ReadNextBlock, so offset always
            // lands on the next element.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        // The case numbers follow the write order in Serialize exactly. Case 4 is
                        // the daily soft timestamp, and case 5 is the ads soft one.
                        __AllowedDailyChestTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 1:
                        __AllowedDailyHardTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 2:
                        __LastAdsChestTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 3:
                        __LastAdsHardMoneyTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 4:
                        __AllowedDailySoftTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 5:
                        __LastAdsSoftMoneyTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    default:
                        // Indexes past 5 are skipped without failing.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize becomes the total consumed, including the array header.
            readSize = offset - startOffset;

            // The object is populated from the six locals once parsing is done.
            var ____result = new global::DraviBex.SharedLogic.Modules.FreeStuffModuleState();
            ____result.AllowedDailyChestTimestamp = __AllowedDailyChestTimestamp__;
            ____result.AllowedDailyHardTimestamp = __AllowedDailyHardTimestamp__;
            ____result.LastAdsChestTimestamp = __LastAdsChestTimestamp__;
            ____result.LastAdsHardMoneyTimestamp = __LastAdsHardMoneyTimestamp__;
            ____result.AllowedDailySoftTimestamp = __AllowedDailySoftTimestamp__;
            ____result.LastAdsSoftMoneyTimestamp = __LastAdsSoftMoneyTimestamp__;
            return ____result;
        }
    }
}
