/*
 * Holds chest slot state as a MessagePack object; each field's explicit Key number fixes its
 * serialized position.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject]
    public class ChestsSlotsState
    {
        [Key(0)] public int CurrentChestOrderIndex;
        [Key(1)] public int CurrentLapInChestMap;
        [Key(2)] public long LatTimeAdWatched;
        /// <summary>
        /// Left null until assigned, since no array is created here.
        /// </summary>
        [Key(3)] public ChestSlotInfo[] ChestsSlotsInfo;
        [Key(4)] public long LastTimeAdsChestRecieved;
        [Key(5)] public int SpeedUps;
        [Key(6)] public int ChestsToday;
        [Key(7)] public long NextResetTimestamp;
    }
}
