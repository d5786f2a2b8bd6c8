/*
 * Carries a type string and an integer amount as a MessagePack object.
 */
using MessagePack;
using DraviBex.Analytics;
using DraviBex.ServerShared;
using DraviBex.SharedLogicBase;
using Newtonsoft.Json;
using UnityDI;
namespace S {
    [MessagePackObject]
    public class AchievementModule_DebugSetAchievementProgressByType {
        /// <summary>
        /// Keys start at 1, leaving key 0 unused.
        /// </summary>
        [Key(1)] public string type {  get; set; }

        [Key(2)] public int amount { get; set; }
        
    }
}
