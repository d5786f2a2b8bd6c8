/*
 * Stores six long timestamps that govern daily and ad-based grants of chests, hard money and soft
 * money. The MessagePack keys 0 to 5 fix each field's serialized position.
 */
using MessagePack;
using Newtonsoft.Json;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject]
    public class FreeStuffModuleState
    {
        [Key(0)]
        public long AllowedDailyChestTimestamp;
        [Key(1)]
        public long AllowedDailyHardTimestamp;

        [Key(2)]
        public long LastAdsChestTimestamp;
        [Key(3)]
        public long LastAdsHardMoneyTimestamp;
        [Key(4)]
        public long AllowedDailySoftTimestamp;
        [Key(5)]
        public long LastAdsSoftMoneyTimestamp;
    }
}
