/// <summary>
/// Plain data record holding a view id, a ram flag and a time value.
/// </summary>
public class RecentlyDamagedPlayer
{
	public int ViewId;
    public bool IsRam;
    public float Time;
}
