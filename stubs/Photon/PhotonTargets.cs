// Stand-in for PUN classic's PhotonTargets: who runs an RPC.
public enum PhotonTargets
{
	All,
	MasterClient,
	AllViaServer
}
