/*
 * Encodes a ChestsRewardDef as an eleven-element MessagePack array and decodes it back by
 * position. The element types alternate between strings, integers and flags in a fixed sequence,
 * and that sequence must match between Serialize and the case numbers in Deserialize. Strings go
 * through the resolver's String formatter, and the other values through MessagePackBinary. Rarity
 * and Tier are written regardless of what UseRarityAndTier holds, because each flag here is just
 * another element of the array.
 */
using MessagePack;
using System;
using DraviBex.SharedLogic.Modules;

namespace MessagePack.Formatters.DraviBex.SharedLogic.Modules
{
    public sealed class ChestsRewardDefFormatter : IMessagePackFormatter<global::DraviBex.SharedLogic.Modules.ChestsRewardDef>
    {

        public int Serialize(ref byte[] bytes, int offset, global::DraviBex.SharedLogic.Modules.ChestsRewardDef value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // Null is written as the single-byte nil marker.
            if (value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            
            var startOffset = offset;
            // Eleven elements, still within the one-byte fixarray limit of 15. Four more
            // properties would fit before that limit is reached.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 11);
            // Indexes 0 to 2 are Id, Description and ItemType, in that order.
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.Id, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.Description, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.ItemType, formatterResolver);
            // Index 3. Amount sits between ItemType and ItemId, so the two item strings are not
            // next to each other in the array.
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Amount);
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.ItemId, formatterResolver);
            // Indexes 5 to 7: the flag is followed by Rarity and Tier, and all three are written
            // whatever the flag's value.
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.UseRarityAndTier);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Rarity);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Tier);
            offset += global::MessagePack.MessagePackBinary.WriteBoolean(ref bytes, offset, value.UseMaxPlayerTier);
            // Index 9. Tag comes after UseMaxPlayerTier, and MaxAmount follows last at index 10.
            offset += formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref bytes, offset, value.Tag, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.MaxAmount);
            // Reports the bytes written from startOffset so the caller can continue after them.
            return offset - startOffset;
        }

        public global::DraviBex.SharedLogic.Modules.ChestsRewardDef Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil marker gives null and a readSize of 1.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

            var startOffset = offset;
            // length is taken from the stream. An array shorter than eleven leaves the missing
            // trailing properties at their defaults.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            // Strings default to null and numbers and flags to 0 or false. For example, a
            // four-element array fills only Id, Description, ItemType and Amount.
            global::System.String __Id__ = default(global::System.String);
            global::System.String __Description__ = default(global::System.String);
            global::System.String __ItemType__ = default(global::System.String);
            global::System.Int32 __Amount__ = default(global::System.Int32);
            global::System.String __ItemId__ = default(global::System.String);
            global::System.Boolean __UseRarityAndTier__ = default(global::System.Boolean);
            global::System.Int32 __Rarity__ = default(global::System.Int32);
            global::System.Int32 __Tier__ = default(global::System.Int32);
            global::System.Boolean __UseMaxPlayerTier__ = default(global::System.Boolean);
            global::System.String __Tag__ = default(global::System.String);
            global::System.Int32 __MaxAmount__ = default(global::System.Int32);
            
            // offset advances by each case's readSize, so the next element is always read from
            // just past the previous one.
            for (int i = 0; i < length; offset += readSize, i++)
            {
                switch (i)
                {
                    case 0:
                        __Id__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __Description__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __ItemType__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        // Case numbers equal the write positions in Serialize: 3 is Amount, 6 is
                        // Rarity, 7 is Tier, 10 is MaxAmount.
                        __Amount__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 4:
                        __ItemId__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __UseRarityAndTier__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 6:
                        __Rarity__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 7:
                        __Tier__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 8:
                        __UseMaxPlayerTier__ = global::MessagePack.MessagePackBinary.ReadBoolean(bytes, offset, out readSize);
                        break;
                    case 9:
                        __Tag__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 10:
                        __MaxAmount__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        // Indexes past 10 are skipped as whole blocks rather than causing an
                        // error.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // readSize becomes the total consumed, from the array header through the last element.
            readSize = offset - startOffset;

            // All eleven properties are assigned from the locals after the loop has finished.
            var ____result = new global::DraviBex.SharedLogic.Modules.ChestsRewardDef();
            ____result.Id = __Id__;
            ____result.Description = __Description__;
            ____result.ItemType = __ItemType__;
            ____result.Amount = __Amount__;
            ____result.ItemId = __ItemId__;
            ____result.UseRarityAndTier = __UseRarityAndTier__;
            ____result.Rarity = __Rarity__;
            ____result.Tier = __Tier__;
            ____result.UseMaxPlayerTier = __UseMaxPlayerTier__;
            ____result.Tag = __Tag__;
            ____result.MaxAmount = __MaxAmount__;
            return ____result;
        }
    }
}
