    /*
     * Reads and writes SpawnPlayer as a four-element MessagePack array: a nil at index 0,
     * SpawnPointIndex at 1, Team at 2 and PlayerId at 3. The two integers are written directly,
     * while Team is encoded by whatever formatter the resolver supplies for its type. Deserialize
     * reads each value back by index into locals, skips index 0 and any index past 3, and then
     * assigns all three properties on a new SpawnPlayer. The write order in ISerialize0 and the
     * case numbers in Deserialize must stay aligned, or values would land in the wrong properties.
     */
    using MessagePack;
    using TestPlugins.DesertWars.Protobuff;

    #pragma warning disable 219
    namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
    {

        /// <summary>MessagePack dynamic formatter extension.</summary>
        /// <remarks>Don't modify this file directly.</remarks>
        public sealed class SpawnPlayerFormatter : IMessagePackFormatter<global::TestPlugins.DesertWars.Protobuff.SpawnPlayer>
        {
            public int Serialize(ref byte[] bytes, int offset, global::TestPlugins.DesertWars.Protobuff.SpawnPlayer value, global::MessagePack.IFormatterResolver formatterResolver)
            {
                // Null encodes as one nil byte.
                if(value == null) return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);

                var startOffset = offset;
                int keysSize = 4;
                // The count of 4 includes the nil placeholder at index 0.
                offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, keysSize);

                this.ISerialize0(ref bytes, ref offset, value, formatterResolver, keysSize);

                return offset - startOffset;
            }

            #pragma warning disable 168
            int ISerialize0(ref byte[] bytes, ref int offset, global::TestPlugins.DesertWars.Protobuff.SpawnPlayer value, IFormatterResolver formatterResolver, int nestedKeysSize)
            {
                // Slot 0 is a nil, which places the three real values at indices 1 to 3.
                offset += global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
                // Index 1: SpawnPointIndex.
                offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.SpawnPointIndex);
                // Index 2: Team goes through the resolver's formatter for its type;
                // GetFormatterWithVerify throws if there is none.
                offset += formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Team>().Serialize(ref bytes, offset, value.Team, formatterResolver);
                // Index 3: PlayerId, the last element, so the count of 4 is now filled.
                offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerId);
                return offset;
            }
            #pragma warning restore 168

            public global::TestPlugins.DesertWars.Protobuff.SpawnPlayer Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
            {
                // A nil marker decodes to null and reports 1 byte.
                if(global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { readSize = 1; return null; }

                var startOffset = offset;
                var arrayLength = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                // Fields missing from a short array keep these defaults in the result; for
                // example, a two-element array sets only SpawnPointIndex.
                var __SpawnPointIndex__ = default(int);
                var __Team__ = default(global::TestPlugins.DesertWars.Protobuff.Team);
                var __PlayerId__ = default(int);
            
                // Index 0 falls into the default case and is skipped, as is anything from index 4
                // on.
                for (int i = 0; i < arrayLength; i++)
                {
                    switch (i)
                    {
                        case 1:
                            __SpawnPointIndex__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                            break;
                        case 2:
                            // Team is decoded by the same resolver lookup used when writing, so
                            // both sides must resolve to compatible formatters.
                            __Team__ = formatterResolver.GetFormatterWithVerify<global::TestPlugins.DesertWars.Protobuff.Team>().Deserialize(bytes, offset, formatterResolver, out readSize);
                            break;
                        case 3:
                            __PlayerId__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                            break;
                        default:
                            readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                            break;
                    }

                    offset += readSize;
                }
                
                // Total bytes from the header through the last element.
                readSize = offset - startOffset;
                var ____result = new global::TestPlugins.DesertWars.Protobuff.SpawnPlayer();
                ____result.SpawnPointIndex = __SpawnPointIndex__;
                ____result.Team = __Team__;
                ____result.PlayerId = __PlayerId__;
                return ____result;
            }
        }
    }

    #pragma warning restore 168
    #pragma warning restore 414
    #pragma warning restore 618
    #pragma warning restore 612
    #pragma warning restore 162
