/*
 * Maps an AchievementState onto a nine-element MessagePack array and back. The positions hold an
 * Id string, two integers, a flag, two more strings and three further flags. Strings go through
 * the resolver's String formatter, while integers and booleans are written directly with
 * MessagePackBinary. Deserialize matches elements by index, not by name, so reordering the writes
 * in Serialize without changing the case numbers would put values into the wrong properties.
 */
using MessagePack;
using System;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    public sealed class AchievementStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.AchievementState>
    {

        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.AchievementState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // Null becomes the one-byte nil marker, and 1 is returned.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // The nine declared here must match the nine writes below. If the header count and the
            // number of writes differed, a reader would misplace every element after the
            // difference.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 9);
            // Index 0. Strings are delegated to the formatter the resolver supplies for String
            // rather than written inline.
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.Id, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.CurrentProgress);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.CurrentLevel);
            // Index 3. A MessagePack boolean is a single byte, so each of the four flags at
            // indexes 3, 6, 7 and 8 adds exactly one to offset.
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.AllRewardsCollected);
            // Indexes 4 and 5 are strings again, after the integers and the first flag. Type and
            // Action are therefore not next to Id in the array.
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.Type, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.Action, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.FinalGoalReached);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.IsUnlockedByPrerequisite);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.HiddenInList);
            // Returns the total byte count written, starting from startOffset.
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.AchievementState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil marker reads as one byte and gives back null.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // length comes from the stream, not from the constant nine, so arrays with fewer or
            // more elements are still accepted.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // Defaults stay in place for any index the stream lacks. For example, a six-element
            // array leaves FinalGoalReached, IsUnlockedByPrerequisite and HiddenInList false.
            global::System.String __Id__ = default(global::System.String);
            global::System.Int32 __CurrentProgress__ = default(global::System.Int32);
            global::System.Int32 __CurrentLevel__ = default(global::System.Int32);
            global::System.Boolean __AllRewardsCollected__ = default(global::System.Boolean);
            global::System.String __Type__ = default(global::System.String);
            global::System.String __Action__ = default(global::System.String);
            global::System.Boolean __FinalGoalReached__ = default(global::System.Boolean);
            global::System.Boolean __IsUnlockedByPrerequisite__ = default(global::System.Boolean);
            global::System.Boolean __HiddenInList__ = default(global::System.Boolean);
            
            // Each pass advances offset by the readSize the chosen case reported before i moves to
            // the next position.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        // The case numbers mirror the write order in Serialize: 0 is Id, 4 is
                        // Type, 5 is Action.
                        __Id__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __CurrentProgress__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __CurrentLevel__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 3:
                        __AllRewardsCollected__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 4:
                        __Type__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __Action__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 6:
                        __FinalGoalReached__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 7:
                        __IsUnlockedByPrerequisite__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 8:
                        __HiddenInList__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    default:
                        // Any index above 8 is stepped over with ReadNextBlock, which returns the
                        // size of the whole element so the loop can advance past it.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize now reports the full span from the array header to the last element read.
            readSize = offset - startOffset;

            // The object is created only after parsing, and every property gets either a parsed
            // value or its default.
            var ____result = new global::DraviBex.SharedLogic.Modules.AchievementState();
            ____result.Id = __Id__;
            ____result.CurrentProgress = __CurrentProgress__;
            ____result.CurrentLevel = __CurrentLevel__;
            ____result.AllRewardsCollected = __AllRewardsCollected__;
            ____result.Type = __Type__;
            ____result.Action = __Action__;
            ____result.FinalGoalReached = __FinalGoalReached__;
            ____result.IsUnlockedByPrerequisite = __IsUnlockedByPrerequisite__;
            ____result.HiddenInList = __HiddenInList__;
            return ____result;
        }
    }
}
