// Stand-in for PUN classic's RaiseEventOptions: the default options, by which an event goes to the room (here: the game server's stand-in).
public class RaiseEventOptions
{
	public static readonly RaiseEventOptions Default = new RaiseEventOptions();
}
