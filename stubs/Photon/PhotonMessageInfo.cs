// Stand-in for PUN classic's PhotonMessageInfo: when a network message (an instantiation, an RPC, a stream) was sent.
public struct PhotonMessageInfo
{
	private readonly double _timestamp;

	internal PhotonMessageInfo(double timestamp)
	{
		_timestamp = timestamp;
	}

	// In PhotonNetwork.time.
	public double timestamp
	{
		get { return _timestamp; }
	}
}
