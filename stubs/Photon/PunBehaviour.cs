// Plain stand-in for Photon PUN classic's Photon.MonoBehaviour and Photon.PunBehaviour (networking
// library, not available here): photonView, and the virtual callbacks PhotonNetwork raises on the
// loaded behaviours when the stand-in's offline connection and room events happen.

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView _photonView;

        /// <summary>The PhotonView on the same GameObject (looked up again while there is none).</summary>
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

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnectedFromPhoton()
        {
        }

        public virtual void OnCreatedRoom()
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
        }

        /// <summary>Never raised offline: nobody else can join the offline room.</summary>
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }
    }
}

// Imported by a few files; no type of these newer-API namespaces is used.
namespace Photon.Pun
{
}

namespace Photon.Realtime
{
}

namespace ExitGames.Client.Photon
{
}
