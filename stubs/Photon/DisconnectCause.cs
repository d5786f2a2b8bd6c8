// Stand-in for PUN classic's DisconnectCause: why a connection failed or was lost.
public enum DisconnectCause
{
	DisconnectByClientTimeout,
	DisconnectByServerLogic
}
