/*
 * Converts a DesertWarsServerMessage to and from a MessagePack array in which each element's
 * position stands for one property. Serialize writes a 21-element array: a nil filler at position
 * 0, the nineteen nested message properties at positions 1 to 19 using formatters taken from the
 * resolver, and SerialNumber as an integer at position 20. Deserialize walks the array by
 * position, fills locals, and then copies them onto a new object. The two methods share nothing
 * but this position layout, so any property that is added, removed or reordered must change in
 * both at the same place, or existing bytes will land in the wrong properties.
 */
using MessagePack;

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
    /// <summary>
    /// Holds no fields, so calls made through one instance cannot affect each other through it.
    /// </summary>
    public sealed class DesertWarsServerMessageFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.DesertWarsServerMessage>
    {
        public DesertWarsServerMessageFormatter()
        {
        }

        /// <summary>
        /// Writes value into bytes starting at offset and returns the number of bytes written, not
        /// the new offset. bytes is passed by ref so the writers and nested formatters can hand
        /// back a larger array when the buffer runs out of room, and callers must keep using the
        /// array that comes back.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.DesertWarsServerMessage value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null message becomes a single nil byte instead of an array, and the return of 1
            // tells the caller how far to advance.
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            // Kept so the total size can be computed at the end, because offset moves after every
            // write.
            var startOffset = offset;
            // The count 21 covers positions 0 through 20. A fixed array header holds at most 15
            // elements in one byte, so the general header writer is used here, and it picks the
            // three-byte form for 21.
            offset += global::MessagePack.MessagePackBinary.WriteArrayHeader(ref bytes, offset, 21);
            // Position 0 carries no data. This filler puts InitPlayer at 1 and SerialNumber at 20,
            // matching the case numbers in Deserialize, which skips position 0 through its default
            // branch.
            offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            // Each nested message is written by the formatter the resolver returns for its type,
            // and offset advances by whatever that formatter wrote. Positions 1 to 19 follow the
            // order of these lines exactly, so reordering them changes the wire layout.
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.InitPlayer>().Serialize(ref bytes, offset, value.InitPlayer, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.SpawnPlayer>().Serialize(ref bytes, offset, value.SpawnPlayer, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Skirmish>().Serialize(ref bytes, offset, value.Skirmish, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.PrepareToStart>().Serialize(ref bytes, offset, value.PrepareToStart, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.StartMatch>().Serialize(ref bytes, offset, value.StartMatch, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.CountdownStart>().Serialize(ref bytes, offset, value.CountdownStart, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.CountdownCancel>().Serialize(ref bytes, offset, value.CountdownCancel, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.CountdownTick>().Serialize(ref bytes, offset, value.CountdownTick, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.SuddenDeath>().Serialize(ref bytes, offset, value.SuddenDeath, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.FinishMatch>().Serialize(ref bytes, offset, value.FinishMatch, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.ShowStats>().Serialize(ref bytes, offset, value.ShowStats, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Cleanup>().Serialize(ref bytes, offset, value.Cleanup, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.SpawnPickable>().Serialize(ref bytes, offset, value.SpawnPickable, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.ScoreboardState>().Serialize(ref bytes, offset, value.ScoreboardState, formatterResolver);
            // The type and property name BeforeStartCountodountStarted are used as they stand.
            // Renaming the property alone does not change the bytes, because only its position,
            // 15, is written.
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStarted>().Serialize(ref bytes, offset, value.BeforeStartCountodountStarted, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitialize>().Serialize(ref bytes, offset, value.TeamDeathmatchInitialize, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.GrabPointsInitialize>().Serialize(ref bytes, offset, value.GrabPointsInitialize, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.WaveSpawned>().Serialize(ref bytes, offset, value.WaveSpawned, formatterResolver);
            // If the resolver supplies the RejoinFormatter below, this takes exactly one byte at
            // position 19: an empty array header, or a nil when the property is null.
            offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Rejoin>().Serialize(ref bytes, offset, value.Rejoin, formatterResolver);
            // SerialNumber goes last, at position 20, written directly as an integer rather than
            // through the resolver.
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.SerialNumber);
            // This is the size of this message alone; the caller adds it to its own offset.
            return offset - startOffset;
        }

        /// <summary>
        /// Reads one message starting at offset and reports through readSize how many bytes it
        /// consumed, so an enclosing reader can move past it. Unlike Serialize, the buffer is only
        /// read and never replaced.
        /// </summary>
        public global::TestPlugins.DesertWars.Protobuff.DesertWarsServerMessage Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil at offset means a null message was written. It is one byte, hence readSize 1,
            // and no object is created.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            // length comes from the data rather than being assumed to be 21, so arrays written
            // with fewer or more elements still parse. At this point readSize is the size of the
            // header alone.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            // Every property starts at its type's default, so any position missing from a shorter
            // array leaves that property at the default on the result.
            global::TestPlugins.DesertWars.Protobuff.InitPlayer __InitPlayer__ = default(global::TestPlugins.DesertWars.Protobuff.InitPlayer);
            global::TestPlugins.DesertWars.Protobuff.SpawnPlayer __SpawnPlayer__ = default(global::TestPlugins.DesertWars.Protobuff.SpawnPlayer);
            global::TestPlugins.DesertWars.Protobuff.Skirmish __Skirmish__ = default(global::TestPlugins.DesertWars.Protobuff.Skirmish);
            global::TestPlugins.DesertWars.Protobuff.PrepareToStart __PrepareToStart__ = default(global::TestPlugins.DesertWars.Protobuff.PrepareToStart);
            global::TestPlugins.DesertWars.Protobuff.StartMatch __StartMatch__ = default(global::TestPlugins.DesertWars.Protobuff.StartMatch);
            global::TestPlugins.DesertWars.Protobuff.CountdownStart __CountdownStart__ = default(global::TestPlugins.DesertWars.Protobuff.CountdownStart);
            global::TestPlugins.DesertWars.Protobuff.CountdownCancel __CountdownCancel__ = default(global::TestPlugins.DesertWars.Protobuff.CountdownCancel);
            global::TestPlugins.DesertWars.Protobuff.CountdownTick __CountdownTick__ = default(global::TestPlugins.DesertWars.Protobuff.CountdownTick);
            global::TestPlugins.DesertWars.Protobuff.SuddenDeath __SuddenDeath__ = default(global::TestPlugins.DesertWars.Protobuff.SuddenDeath);
            global::TestPlugins.DesertWars.Protobuff.FinishMatch __FinishMatch__ = default(global::TestPlugins.DesertWars.Protobuff.FinishMatch);
            global::TestPlugins.DesertWars.Protobuff.ShowStats __ShowStats__ = default(global::TestPlugins.DesertWars.Protobuff.ShowStats);
            global::TestPlugins.DesertWars.Protobuff.Cleanup __Cleanup__ = default(global::TestPlugins.DesertWars.Protobuff.Cleanup);
            global::TestPlugins.DesertWars.Protobuff.SpawnPickable __SpawnPickable__ = default(global::TestPlugins.DesertWars.Protobuff.SpawnPickable);
            global::TestPlugins.DesertWars.Protobuff.ScoreboardState __ScoreboardState__ = default(global::TestPlugins.DesertWars.Protobuff.ScoreboardState);
            global::TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStarted __BeforeStartCountodountStarted__ = default(global::TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStarted);
            global::TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitialize __TeamDeathmatchInitialize__ = default(global::TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitialize);
            global::TestPlugins.DesertWars.Protobuff.GrabPointsInitialize __GrabPointsInitialize__ = default(global::TestPlugins.DesertWars.Protobuff.GrabPointsInitialize);
            global::TestPlugins.DesertWars.Protobuff.WaveSpawned __WaveSpawned__ = default(global::TestPlugins.DesertWars.Protobuff.WaveSpawned);
            global::TestPlugins.DesertWars.Protobuff.Rejoin __Rejoin__ = default(global::TestPlugins.DesertWars.Protobuff.Rejoin);
            int __SerialNumber__ = default(int);

            // Elements are matched purely by their index in the array. Example: with length 12,
            // positions 1 to 11 fill InitPlayer through ShowStats, while Cleanup and everything
            // after it, up to SerialNumber, stay at their defaults.
            for (int i = 0; i < length; i++)
            {
                var key = i;
                switch (key)
                {
                    // Each case hands the bytes to the formatter for that position's type, which
                    // sets readSize to what it consumed; the shared offset step after the switch
                    // then moves past that element.
                    case 1:
                        __InitPlayer__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.InitPlayer>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __SpawnPlayer__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.SpawnPlayer>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        __Skirmish__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Skirmish>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __PrepareToStart__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.PrepareToStart>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __StartMatch__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.StartMatch>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 6:
                        __CountdownStart__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.CountdownStart>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 7:
                        __CountdownCancel__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.CountdownCancel>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 8:
                        __CountdownTick__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.CountdownTick>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 9:
                        __SuddenDeath__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.SuddenDeath>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 10:
                        __FinishMatch__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.FinishMatch>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 11:
                        __ShowStats__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.ShowStats>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 12:
                        __Cleanup__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Cleanup>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 13:
                        __SpawnPickable__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.SpawnPickable>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 14:
                        __ScoreboardState__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.ScoreboardState>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 15:
                        __BeforeStartCountodountStarted__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStarted>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 16:
                        __TeamDeathmatchInitialize__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitialize>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 17:
                        __GrabPointsInitialize__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.GrabPointsInitialize>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 18:
                        __WaveSpawned__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.WaveSpawned>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 19:
                        __Rejoin__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Rejoin>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    // Position 20 is read as an integer to match the direct write in Serialize.
                    case 20:
                        __SerialNumber__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    // Position 0 and any position above 20 land here. ReadNextBlock measures the
                    // whole element, nested contents included, so unknown trailing data is skipped
                    // rather than misread.
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                // Every branch sets readSize before this point, so offset advances by exactly one
                // element per iteration.
                offset += readSize;
            }

            // readSize is overwritten with the total span from the array header to the last
            // element, which is what the caller needs, rather than the size of the last element.
            readSize = offset - startOffset;

            // The object is built only after the whole array has been read, using a parameterless
            // constructor and property setters.
            var ____result = new global::TestPlugins.DesertWars.Protobuff.DesertWarsServerMessage();
            ____result.InitPlayer = __InitPlayer__;
            ____result.SpawnPlayer = __SpawnPlayer__;
            ____result.Skirmish = __Skirmish__;
            ____result.PrepareToStart = __PrepareToStart__;
            ____result.StartMatch = __StartMatch__;
            ____result.CountdownStart = __CountdownStart__;
            ____result.CountdownCancel = __CountdownCancel__;
            ____result.CountdownTick = __CountdownTick__;
            ____result.SuddenDeath = __SuddenDeath__;
            ____result.FinishMatch = __FinishMatch__;
            ____result.ShowStats = __ShowStats__;
            ____result.Cleanup = __Cleanup__;
            ____result.SpawnPickable = __SpawnPickable__;
            ____result.ScoreboardState = __ScoreboardState__;
            ____result.BeforeStartCountodountStarted = __BeforeStartCountodountStarted__;
            ____result.TeamDeathmatchInitialize = __TeamDeathmatchInitialize__;
            ____result.GrabPointsInitialize = __GrabPointsInitialize__;
            ____result.WaveSpawned = __WaveSpawned__;
            ____result.Rejoin = __Rejoin__;
            ____result.SerialNumber = __SerialNumber__;
            return ____result;
        }
    }


}
