/*
 * Plain data holder for one unit's match statistics; it has no behaviour.
 */
namespace DesertWars
{
    public class PlayerResult
    {
        public int UnitId;
        public string Name;
        public bool IsPlayer;
        public int Damage;
        public int Kills;
        public int Deaths;
        public int Score;
    }
}
