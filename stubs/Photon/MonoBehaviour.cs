// Stand-in for PUN classic's Photon.MonoBehaviour: a script with a shortcut to its object's PhotonView.
using System;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		[NonSerialized]
		private PhotonView _photonView;

		// The PhotonView on this GameObject.
		public PhotonView photonView
		{
			get
			{
				if (_photonView == null)
				{
					_photonView = GetComponent<PhotonView>();
				}
				return _photonView;
			}
		}
	}
}
