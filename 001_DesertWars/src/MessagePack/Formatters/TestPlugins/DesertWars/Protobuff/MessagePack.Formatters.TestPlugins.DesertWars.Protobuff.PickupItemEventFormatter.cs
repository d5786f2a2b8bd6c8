/*
 * Converts a PickupItemEvent to and from a five-element MessagePack array. Position 0 is a nil
 * filler, PlayerPhotonViewId, ItemId and PickupSpawnpointId are integers at positions 1 to 3, and
 * PickableType sits at position 4, handled by whatever formatter the resolver supplies for its
 * type. Deserialize reads by position, so the order must stay the same in both methods.
 */
using MessagePack;

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
    public sealed class PickupItemEventFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.PickupItemEvent>
    {
        public PickupItemEventFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.PickupItemEvent value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // A count of 5 fits the one-byte fixed array header, which holds at most 15 elements;
            // a count above 15 would need the general header writer instead.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 5);
            // Filler at position 0, so the properties sit at positions 1 to 4, matching the case
            // numbers below.
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerPhotonViewId);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.ItemId);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PickupSpawnpointId);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.PickableType>().Serialize(ref bytes, offset, value.PickableType, formatterResolver);
            return offset - startOffset;
        }

        public global::TestPlugins.DesertWars.Protobuff.PickupItemEvent Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            // The array length comes from the data. A shorter array leaves trailing properties at
            // their defaults, and a longer one has its extra elements skipped.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            int __PlayerPhotonViewId__ = default(int);
            int __ItemId__ = default(int);
            int __PickupSpawnpointId__ = default(int);
            global::TestPlugins.DesertWars.Protobuff.PickableType __PickableType__ = default(global::TestPlugins.DesertWars.Protobuff.PickableType);

            for (int i = 0; i < length; i++)
            {
                var key = i;
                switch (key)
                {
                    // Example: an array of length 3 fills PlayerPhotonViewId and ItemId only, so
                    // PickupSpawnpointId stays 0 and PickableType keeps its default.
                    case 1:
                        __PlayerPhotonViewId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __ItemId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 3:
                        __PickupSpawnpointId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 4:
                        __PickableType__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.PickableType>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        // Reached for position 0 and any position past 4. ReadNextBlock returns
                        // the full size of that element, which keeps the loop aligned on element
                        // boundaries.
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            // Total bytes consumed, from the header through the last element.
            readSize = offset - startOffset;

            var ____result = new global::TestPlugins.DesertWars.Protobuff.PickupItemEvent();
            ____result.PlayerPhotonViewId = __PlayerPhotonViewId__;
            ____result.ItemId = __ItemId__;
            ____result.PickupSpawnpointId = __PickupSpawnpointId__;
            ____result.PickableType = __PickableType__;
            return ____result;
        }
    }


}
