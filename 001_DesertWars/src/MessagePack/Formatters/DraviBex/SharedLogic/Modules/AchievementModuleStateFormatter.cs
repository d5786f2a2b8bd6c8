/*
 * Converts an AchievementModuleState to and from a five-element MessagePack array, with one
 * property at each fixed position: the saved achievement list first, then four numbers. Serialize
 * writes the elements in that order. Deserialize reads them back by position, so the write order
 * in one method and the case numbers in the other must stay in step. The nested list is handed to
 * whatever formatter the resolver returns for List<AchievementState>. Both methods report how many
 * bytes they wrote or read, so a caller can move through a larger buffer.
 */
using MessagePack;
using System;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    public sealed class AchievementModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.AchievementModuleState>
    {
        
        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.AchievementModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null state is written as the one-byte nil marker, so 1 is returned. Deserialize
            // recognises that marker and turns it back into null.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // The header announces five elements. The fixarray form takes one byte and holds at
            // most 15 elements, so this call only fits while the element count stays at 15 or
            // below.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 5);
            // Each write returns its own byte count. Adding that count to offset places the next
            // element directly after it.
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.AchievementState>>().Serialize(ref bytes, offset, value.SavedAchievements, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.OverallProgress);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.FirstLoginTime);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.DaysFromFirstLogin);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.AchievementsUnlocked);
            // The bytes written since startOffset, header included, which the caller adds to its
            // own offset.
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.AchievementModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil marker counts as one byte read and yields null, mirroring the null branch of
            // Serialize.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // length is the element count found in the stream and may differ from five. At this
            // point readSize holds only the header's size.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // Every local starts at its default, so an element missing from a shorter array leaves
            // its property at null or 0. For example, a three-element array leaves
            // DaysFromFirstLogin and AchievementsUnlocked at 0.
            System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.AchievementState> __SavedAchievements__ = default(System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.AchievementState>);
            global::System.Int32 __OverallProgress__ = default(global::System.Int32);
            global::System.Int64 __FirstLoginTime__ = default(global::System.Int64);
            global::System.Int32 __DaysFromFirstLogin__ = default(global::System.Int32);
            global::System.Int32 __AchievementsUnlocked__ = default(global::System.Int32);
            
            // The increment adds whatever readSize the case just set, so every branch must assign
            // readSize before the loop moves on.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        __SavedAchievements__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.AchievementState>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __OverallProgress__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __FirstLoginTime__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 3:
                        __DaysFromFirstLogin__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 4:
                        __AchievementsUnlocked__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        // Elements past index 4 are skipped whole, so an array with extra trailing
                        // elements still reads correctly.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize is replaced with the total bytes consumed from startOffset, header
            // included.
            readSize = offset - startOffset;

            // Properties are assigned only after the loop, from the values collected above.
            var ____result = new global::DraviBex.SharedLogic.Modules.AchievementModuleState();
            ____result.SavedAchievements = __SavedAchievements__;
            ____result.OverallProgress = __OverallProgress__;
            ____result.FirstLoginTime = __FirstLoginTime__;
            ____result.DaysFromFirstLogin = __DaysFromFirstLogin__;
            ____result.AchievementsUnlocked = __AchievementsUnlocked__;
            return ____result;
        }
    }
}
