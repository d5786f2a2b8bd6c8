// Stand-in for PUN classic's IPunObservable: a component whose state a PhotonView streams.
public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
