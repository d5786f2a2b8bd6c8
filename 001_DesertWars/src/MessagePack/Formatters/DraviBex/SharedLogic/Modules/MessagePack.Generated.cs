/*
 * Converts five game module-state classes to and from MessagePack arrays, where each member's
 * position in the array is its key. Each Serialize writes a single nil for a null value. Otherwise
 * it writes an array header with a fixed element count, then each member in index order, and hands
 * strings, collections and nested types to the formatter the resolver returns. Each Deserialize
 * reads either nil or an array header, walks the elements by position, stores known indexes in
 * locals and skips the rest, then builds the object once at the end. The write order in Serialize
 * and the case numbers in Deserialize must stay in step, or members land in the wrong properties.
 */
namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    using System;
    using MessagePack;

    /// <summary>
    /// Maps the battle-results state to an 11-element array, indexes 0 to 10, in the order
    /// Serialize writes them.
    /// </summary>
    public sealed class BattleResultsModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.BattleResultsModuleState>
    {
        
        public BattleResultsModuleStateFormatter()
        {
        }
        
        /// <summary>
        /// Returns the number of bytes written starting at offset. The ref parameter lets the
        /// writer calls replace the buffer with a larger one, so callers must use the returned
        /// array, not a copy of the old reference.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.BattleResultsModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                // A null state becomes one nil byte, and that one byte is the returned size.
                // Deserialize checks for this nil before reading any header.
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }
            
            var startOffset = offset;
            // The count 11 must equal the number of member writes that follow. A reader trusts the
            // header, so a mismatch would misread everything after this object in the buffer.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 11);
            // A nested type goes through the resolver's formatter, which advances offset by
            // whatever it wrote. GetFormatterWithVerify fails rather than returning nothing when
            // the resolver has no formatter for the type.
            offset += formatterResolver.GetFormatterWithVerify<global::S.BattleResult>().Serialize(ref bytes, offset, value.BattleResult, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.FirstBattlesBonusTimestamp);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.FirstBattlesBonusCounter);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PremiumChestStars);
            // The list of booleans is written as a whole by the list formatter, so its length
            // travels with it and is not fixed by this array.
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<System.Boolean>>().Serialize(ref bytes, offset, value.LastTenMatchesResults, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.HonorPoints);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.League);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.GotChest);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.ResetRealCapTimeStamp);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.TotalDailyAmountReal);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.ShowDailyCurrencyLimitDialog);
            // The difference from the saved start gives the bytes this call added, whatever the
            // callees wrote. With the 11-element header taking one byte and, say, 40 bytes of
            // members, the result is 41.
            return offset - startOffset;
        }
        
        /// <summary>
        /// Reads one state starting at offset and reports in readSize how many bytes it consumed,
        /// so the caller can move to the next value in the buffer.
        /// </summary>
        public global::DraviBex.SharedLogic.Modules.BattleResultsModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                // Nil takes exactly one byte in MessagePack, so the caller advances by one and
                // gets null back.
                readSize = 1;
                return null;
            }
            
            var startOffset = offset;
            // Here readSize briefly holds only the header's own size. The loop below reuses the
            // same variable for each element, and the total is recomputed afterward.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // Each local starts at its default, so elements absent from a shorter array keep that
            // default. For example, an array of length 5 fills indexes 0 to 4 and leaves
            // HonorPoints onward at 0, false or null.
            global::S.BattleResult __BattleResult__ = default(global::S.BattleResult);
            long __FirstBattlesBonusTimestamp__ = default(long);
            int __FirstBattlesBonusCounter__ = default(int);
            int __PremiumChestStars__ = default(int);
            global::System.Collections.Generic.List<System.Boolean> __LastTenMatchesResults__ = default(global::System.Collections.Generic.List<System.Boolean>);
            int __HonorPoints__ = default(int);
            int __League__ = default(int);
            bool __GotChest__ = default(bool);
            long __ResetRealCapTimeStamp__ = default(long);
            int __TotalDailyAmountReal__ = default(int);
            bool __ShowDailyCurrencyLimitDialog__ = default(bool);
            
            // The increment step adds readSize after every element, so each branch of the switch
            // must set readSize to that element's byte length. Otherwise offset would stop on a
            // wrong byte.
            for (int i = 0; i < length; i++, offset += readSize)
            {
                // The key is simply the element's position, because this format carries no field
                // names.
                var key = i;
                
                switch (key)
                {
                    case 0:
                        __BattleResult__ = formatterResolver.GetFormatterWithVerify<global::S.BattleResult>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __FirstBattlesBonusTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 2:
                        __FirstBattlesBonusCounter__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 3:
                        __PremiumChestStars__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 4:
                        __LastTenMatchesResults__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<System.Boolean>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __HonorPoints__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 6:
                        __League__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 7:
                        __GotChest__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 8:
                        __ResetRealCapTimeStamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 9:
                        __TotalDailyAmountReal__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 10:
                        __ShowDailyCurrencyLimitDialog__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    // Any index beyond 10, as from a writer with more members, is skipped whole by
                    // measuring its block, so extra trailing data does not break decoding.
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }
            
            // This replaces the last element's size with the total span from the header to the end
            // of the array, which is what the caller needs in order to continue.
            readSize = offset - startOffset;
            
            // The object is created only after every element has been read, so it needs a
            // parameterless constructor and settable properties. A failure partway through the
            // loop leaves no half-filled instance.
            var ____result = new global::DraviBex.SharedLogic.Modules.BattleResultsModuleState();
            ____result.BattleResult = __BattleResult__;
            ____result.FirstBattlesBonusTimestamp = __FirstBattlesBonusTimestamp__;
            ____result.FirstBattlesBonusCounter = __FirstBattlesBonusCounter__;
            ____result.PremiumChestStars = __PremiumChestStars__;
            ____result.LastTenMatchesResults = __LastTenMatchesResults__;
            ____result.HonorPoints = __HonorPoints__;
            ____result.League = __League__;
            ____result.GotChest = __GotChest__;
            ____result.ResetRealCapTimeStamp = __ResetRealCapTimeStamp__;
            ____result.TotalDailyAmountReal = __TotalDailyAmountReal__;
            ____result.ShowDailyCurrencyLimitDialog = __ShowDailyCurrencyLimitDialog__;
            return ____result;
        }
    }
    
    /// <summary>
    /// Maps the bonus state to a 2-element array whose index 0 is a nil placeholder and whose index
    /// 1 is the timestamp.
    /// </summary>
    public sealed class BonusModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.BonusModuleState>
    {
        
        public BonusModuleStateFormatter()
        {
        }
        
        /// <summary>
        /// Returns bytes written, or one nil byte for a null state, as the other Serialize methods
        /// do.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.BonusModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }
            
            var startOffset = offset;
            // Two elements are declared because the timestamp sits at index 1, and an array cannot
            // leave index 0 out.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 2);
            // This nil fills index 0 with no member behind it. The one-byte fixarray header plus
            // this byte put the timestamp two bytes after offset.
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.LastBonusTimestamp);
            return offset - startOffset;
        }
        
        /// <summary>
        /// Reads the 2-element layout and ignores whatever sits at index 0.
        /// </summary>
        public global::DraviBex.SharedLogic.Modules.BonusModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }
            
            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // Only the timestamp needs a local, because index 0 carries nothing to keep.
            long __LastBonusTimestamp__ = default(long);
            
            for (int i = 0; i < length; i++, offset += readSize)
            {
                var key = i;
                
                // No case 0 exists, so the placeholder nil at index 0 goes to default and is
                // skipped along with any unknown index.
                switch (key)
                {
                    case 1:
                        // A missing index 1, as in an array of length 1, leaves the timestamp at
                        // 0.
                        __LastBonusTimestamp__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }
            
            // The reported size covers the header, the skipped placeholder and the timestamp.
            readSize = offset - startOffset;
            
            var ____result = new global::DraviBex.SharedLogic.Modules.BonusModuleState();
            ____result.LastBonusTimestamp = __LastBonusTimestamp__;
            return ____result;
        }
    }
    
    /// <summary>
    /// Maps a car entry to a 6-element array with a nil placeholder at index 0 and its five members
    /// at indexes 1 to 5.
    /// </summary>
    public sealed class CarStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.CarState>
    {
        
        public CarStateFormatter()
        {
        }
        
        /// <summary>
        /// Null gives one nil byte. Otherwise the four id strings and the chip id array are written
        /// in index order after the placeholder.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.CarState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }
            
            var startOffset = offset;
            // The count 6 covers the placeholder plus five members, so removing the nil write
            // would also require changing this count and every case number in Deserialize.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 6);
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.CarId, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.MainWeaponId, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.MainWeaponUpgradeId, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.UpgradeId, formatterResolver);
            // The chip ids are written as one string array. Its element count comes from the array
            // formatter, not from this header.
            offset += formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref bytes, offset, value.ChipInstanceIds, formatterResolver);
            return offset - startOffset;
        }
        
        /// <summary>
        /// Reads the 6-element layout back. Index 0 has no case and is skipped by default, so only
        /// indexes 1 to 5 are stored.
        /// </summary>
        public global::DraviBex.SharedLogic.Modules.CarState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }
            
            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // String and array locals start as null, so any id missing from a short array comes
            // back null rather than empty.
            string __CarId__ = default(string);
            string __MainWeaponId__ = default(string);
            string __MainWeaponUpgradeId__ = default(string);
            string __UpgradeId__ = default(string);
            string[] __ChipInstanceIds__ = default(string[]);
            
            for (int i = 0; i < length; i++, offset += readSize)
            {
                var key = i;
                
                switch (key)
                {
                    // Cases start at 1 to match the placeholder at index 0 written by Serialize.
                    case 1:
                        __CarId__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __MainWeaponId__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        __MainWeaponUpgradeId__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __UpgradeId__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __ChipInstanceIds__ = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        // This skips index 0 and any index past 5.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }
            
            readSize = offset - startOffset;
            
            // The five properties are assigned together once the whole array has been consumed, as
            // with the other states.
            var ____result = new global::DraviBex.SharedLogic.Modules.CarState();
            ____result.CarId = __CarId__;
            ____result.MainWeaponId = __MainWeaponId__;
            ____result.MainWeaponUpgradeId = __MainWeaponUpgradeId__;
            ____result.UpgradeId = __UpgradeId__;
            ____result.ChipInstanceIds = __ChipInstanceIds__;
            return ____result;
        }
    }
    
    /// <summary>
    /// Maps the cars state to a 5-element array holding the car list, the active car id, the squad,
    /// the unlocked slot count and a version number.
    /// </summary>
    public sealed class CarsModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.CarsModuleState>
    {
        
        public CarsModuleStateFormatter()
        {
        }
        
        /// <summary>
        /// Writes the members in index order 0 to 4. The car list's elements are handled by
        /// whatever formatter the resolver supplies for that list type.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.CarsModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }
            
            var startOffset = offset;
            // Five elements are declared, matching the five writes that follow, with no
            // placeholder because the members start at index 0.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 5);
            // A car list writes each entry as its own array or nil, so this one element may span
            // many bytes. Its length is whatever the list formatter returns.
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState>>().Serialize(ref bytes, offset, value.Cars, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.ActiveCarId, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref bytes, offset, value.Squad, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.UnlockedSlots);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Version);
            return offset - startOffset;
        }
        
        /// <summary>
        /// Reads the 5-element layout. A nil car list comes back as null, not as an empty list,
        /// unless the list formatter behaves otherwise.
        /// </summary>
        public global::DraviBex.SharedLogic.Modules.CarsModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }
            
            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState> __Cars__ = default(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState>);
            string __ActiveCarId__ = default(string);
            string[] __Squad__ = default(string[]);
            // Integer locals default to 0, so a state written with fewer than five elements reads
            // back with UnlockedSlots and Version at 0.
            int __UnlockedSlots__ = default(int);
            int __Version__ = default(int);
            
            for (int i = 0; i < length; i++, offset += readSize)
            {
                var key = i;
                
                switch (key)
                {
                    case 0:
                        // The list formatter reports its own full byte length through readSize,
                        // which the loop then adds to offset to reach the Squad element.
                        __Cars__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __ActiveCarId__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __Squad__ = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        __UnlockedSlots__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 4:
                        // Version is read like any other integer here, and nothing in this method
                        // acts on its value.
                        __Version__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        // Any index past 4 is skipped, so a longer array still decodes its first
                        // five elements.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }
            
            readSize = offset - startOffset;
            
            var ____result = new global::DraviBex.SharedLogic.Modules.CarsModuleState();
            ____result.Cars = __Cars__;
            ____result.ActiveCarId = __ActiveCarId__;
            ____result.Squad = __Squad__;
            ____result.UnlockedSlots = __UnlockedSlots__;
            ____result.Version = __Version__;
            return ____result;
        }
    }
    
    /// <summary>
    /// Maps the chest state to a 1-element array holding a map from string keys to maps of string
    /// keys to integers.
    /// </summary>
    public sealed class ChestModuleStateFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.ChestModuleState>
    {
        
        public ChestModuleStateFormatter()
        {
        }
        
        /// <summary>
        /// The single member is the nested dictionary, written by the resolver's formatter for that
        /// exact dictionary type.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.ChestModuleState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }
            
            var startOffset = offset;
            // Even with one member, the value is still wrapped in a one-element array so that it
            // matches what Deserialize expects.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 1);
            // The outer and inner dictionaries are written as MessagePack maps by the dictionary
            // formatter, each with its own entry count.
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, int>>>().Serialize(ref bytes, offset, value.PoolWeightMods, formatterResolver);
            return offset - startOffset;
        }
        
        /// <summary>
        /// Reads the 1-element array back into a new state, leaving PoolWeightMods null when the
        /// array is empty.
        /// </summary>
        public global::DraviBex.SharedLogic.Modules.ChestModuleState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }
            
            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // This stays null when the array has zero elements, because the loop then never runs.
            global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, int>> __PoolWeightMods__ = default(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, int>>);
            
            for (int i = 0; i < length; i++, offset += readSize)
            {
                var key = i;
                
                switch (key)
                {
                    case 0:
                        // The dictionary formatter consumes both map levels and returns the total
                        // byte length in readSize.
                        __PoolWeightMods__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, int>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }
            
            // The reported size spans from the array header through the end of the dictionary,
            // plus any skipped trailing elements.
            readSize = offset - startOffset;
            
            var ____result = new global::DraviBex.SharedLogic.Modules.ChestModuleState();
            ____result.PoolWeightMods = __PoolWeightMods__;
            return ____result;
        }
    }
    
}
