// Stand-in for PUN classic's Photon.PunBehaviour: the PUN callbacks its subclasses override. PhotonNetwork calls
// them by name, as it calls every MonoBehaviour's method of that name; by default they do nothing.
namespace Photon
{
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster()
		{
		}

		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
		{
		}

		public virtual void OnConnectionFail(DisconnectCause cause)
		{
		}

		public virtual void OnCreatedRoom()
		{
		}

		public virtual void OnJoinedRoom()
		{
		}

		public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
		{
		}

		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
		{
		}

		public virtual void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
		{
		}

		// viewAndPlayers: the PhotonView, the new owner, the old owner.
		public virtual void OnOwnershipTransfered(object[] viewAndPlayers)
		{
		}
	}
}
