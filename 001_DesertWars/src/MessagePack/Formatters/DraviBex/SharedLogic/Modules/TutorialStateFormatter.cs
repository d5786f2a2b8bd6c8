    /*
     * Converts TutorialState to and from a MessagePack array of 16 positional values: StepId and
     * Version are 32-bit integers at indices 0 and 3, and the other 14 slots are booleans.
     * Serialize writes the header, and ISerialize0 then writes every field in a fixed order.
     * Deserialize reads each index back into a local, skips unknown indices and finally copies all
     * locals into a new TutorialState. The position of each field is the only thing that links the
     * written bytes to a property, so the write order and the read switch must match index for
     * index.
     */
    using MessagePack;
    using DraviBex.SharedLogic.Modules;
    using System;

    #pragma warning disable 219
    namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class TutorialStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.TutorialState>
        {
            public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.TutorialState value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // A null state is encoded as nil alone, 1 byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                // Sixteen values are written, which is one more than the fixed array header form
                // can hold (counts 0 to 15).
                int keysSize = 16;
                // WriteArrayHeader picks the header form from the count; for 16 it uses the 16-bit
                // array header, 3 bytes, instead of the 1-byte fixed form the other formatters
                // use.
                offset += global::MessagePack.MessagePackBinary.WriteArrayHeader(ref bytes, offset, keysSize);

                // ISerialize0 advances offset by ref, so the return below is measured from
                // startOffset.
                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::DraviBex.SharedLogic.Modules.TutorialState value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // Index 0: StepId. The write order here defines the index of every field, and
                // moving a line would shift all later indices and make earlier data decode into
                // the wrong properties.
                offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.StepId);
                // Indices 1 and 2: TutorialMissionFinished and FirstBattleFinished, written as
                // MessagePack booleans of one byte each.
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.TutorialMissionFinished);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.FirstBattleFinished);
                // Index 3: Version, the second integer in the array, written the same way as
                // StepId.
                offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Version);
                // Indices 4 to 15 are all booleans, ending with SecondBattleFinished at index 15.
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.ChestOpened);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.ShotgunUnlocked);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.WentToBattleWithShotgun);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.LookedAtCareerGoals);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.GolfUnlocked);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.FreeBuyBackUsed);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.TutorialCompleted);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.BattleTutorialCompleted);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.MachineGunEquipped);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.GolfEquipped);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.SecondSlotUnlocked);
                offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.SecondBattleFinished);
                // For example, with StepId 3 and Version 1, both small integers that fit a 1-byte
                // form, and 14 booleans of 1 byte each, the payload after the 3-byte header is 16
                // bytes, 19 bytes in all.
                return offset;
            }
            #pragma warning restore 168

            public global::DraviBex.SharedLogic.Modules.TutorialState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // Nil becomes null with readSize 1.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                // Every field starts at its default of 0 or false, so a field whose index is
                // missing from a shorter array keeps that default in the result.
                var __StepId__ = default(int);
                var __TutorialMissionFinished__ = default(bool);
                var __FirstBattleFinished__ = default(bool);
                var __Version__ = default(int);
                var __ChestOpened__ = default(bool);
                var __ShotgunUnlocked__ = default(bool);
                var __WentToBattleWithShotgun__ = default(bool);
                var __LookedAtCareerGoals__ = default(bool);
                var __GolfUnlocked__ = default(bool);
                var __FreeBuyBackUsed__ = default(bool);
                var __TutorialCompleted__ = default(bool);
                var __BattleTutorialCompleted__ = default(bool);
                var __MachineGunEquipped__ = default(bool);
                var __GolfEquipped__ = default(bool);
                var __SecondSlotUnlocked__ = default(bool);
                var __SecondBattleFinished__ = default(bool);
            
                // The loop follows the array length read from the input, not the 16 written by
                // Serialize: an array of 4 elements fills only StepId, TutorialMissionFinished,
                // FirstBattleFinished and Version and leaves the rest false.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // Each read reports its own size through readSize, which the loop adds
                            // to offset after the switch.
                            __StepId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                            break;
                        case 1:
                            __TutorialMissionFinished__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 2:
                            __FirstBattleFinished__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 3:
                            // Index 3 is read as an integer, matching the WriteInt32 call for
                            // Version; every other case from 1 to 15 apart from this one reads a
                            // boolean.
                            __Version__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                            break;
                        case 4:
                            __ChestOpened__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 5:
                            __ShotgunUnlocked__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 6:
                            __WentToBattleWithShotgun__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 7:
                            __LookedAtCareerGoals__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 8:
                            __GolfUnlocked__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 9:
                            __FreeBuyBackUsed__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 10:
                            __TutorialCompleted__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 11:
                            __BattleTutorialCompleted__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 12:
                            __MachineGunEquipped__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 13:
                            __GolfEquipped__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 14:
                            __SecondSlotUnlocked__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        case 15:
                            __SecondBattleFinished__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                            break;
                        // Indices from 16 upward are not part of this layout and are skipped whole
                        // with ReadNextBlock, so a longer array still decodes, and its extra
                        // values are dropped.
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    // Adding readSize after every case, including the skip, keeps offset on the
                    // first byte of the next element.
                    offset += readSize;
                }
                
                // Total bytes consumed, header included; for the 19-byte example above this is 19.
                readSize = offset - startOffset;
                // The object is built only after all elements are read, so every property is
                // assigned, including those left at their defaults.
                var ____result = new global::DraviBex.SharedLogic.Modules.TutorialState();
                ____result.StepId = __StepId__;
                ____result.TutorialMissionFinished = __TutorialMissionFinished__;
                ____result.FirstBattleFinished = __FirstBattleFinished__;
                ____result.Version = __Version__;
                ____result.ChestOpened = __ChestOpened__;
                ____result.ShotgunUnlocked = __ShotgunUnlocked__;
                ____result.WentToBattleWithShotgun = __WentToBattleWithShotgun__;
                ____result.LookedAtCareerGoals = __LookedAtCareerGoals__;
                ____result.GolfUnlocked = __GolfUnlocked__;
                ____result.FreeBuyBackUsed = __FreeBuyBackUsed__;
                ____result.TutorialCompleted = __TutorialCompleted__;
                ____result.BattleTutorialCompleted = __BattleTutorialCompleted__;
                ____result.MachineGunEquipped = __MachineGunEquipped__;
                ____result.GolfEquipped = __GolfEquipped__;
                ____result.SecondSlotUnlocked = __SecondSlotUnlocked__;
                ____result.SecondBattleFinished = __SecondBattleFinished__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
