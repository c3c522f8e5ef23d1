/*
 * Keeps a networked marker on the followed person's position. On the master client it copies the
 * person's transform every frame and is destroyed once that person is gone. Other clients receive
 * the person's network id by RPC and poll PhotonView.Find until the person is located. On every
 * peer it tracks the per-frame displacement in CubeDirection and the time that displacement last
 * changed.
 */
using UnityEngine;

namespace Cult
{
    public class NetworkCubeFollower : Photon.PunBehaviour
    {
        Transform _toFolow;
        MovementCommander _toFolowMC;

        public Transform toFolow
        {
            get { return _toFolow; }
            set
            {
                _toFolow = value;
                // The setter also caches the followed object's MovementCommander.
                _toFolowMC = value.GetComponent<MovementCommander>();
            }
        }
        public int per;
		
		bool gotId = false;
        bool found = false;

        private Vector3 _CubeDirection;

        public Vector3 CubeDirection
        {
            get { return _CubeDirection; }
            set { _CubeDirection = value; }
        }


        private void findHim()
        {
            // Looked up by the id received through RpcPickThis; if nothing is found yet, Update
            // keeps retrying each frame.
            PhotonView view = PhotonView.Find(per);
            if (view == null)
                return;
            GameObject go = view.gameObject;
            if (go == null)
                return;
            toFolow = go.transform;
            found = true;
        }


        [PunRPC]
        void RpcPickThis(int personId)
        {
            per = personId;
            gotId = true;
        }
        float timeOfCreate;

        void Start()
        {
            if (!CGC.i.mapSettings.networkGame)
            {
                // In non-network games the follower has no purpose and removes itself at once.
                Destroy(gameObject);
                return;
            }
            LastPosition = transform.position;
            timeOfCreate = CGC.time;
            if (PhotonNetwork.isMasterClient)
            {
                // The master needs toFolow set before Start runs, since its PersonObject's netId
                // is what is broadcast to all peers.
                photonView.RPC("RpcPickThis", PhotonTargets.All, _toFolow.gameObject.GetComponent<PersonObject>().netId);
            }
        }

        Vector3 LastPosition;
        float LastTimeChanged;

        void Update()
        {
            if (!PhotonNetwork.isMasterClient && gotId && !found)
            {
                findHim();
            }

            if (PhotonNetwork.isMasterClient)
            {
                if (toFolow == null)
                {
                    Destroy(gameObject);
                }
                else
                {
                    transform.position = toFolow.transform.position;
                }
            }

            // CubeDirection is the previous position minus the current one; LastTimeChanged is
            // updated only when that displacement differs from the stored one.
            if (CubeDirection == LastPosition - transform.position)
            {
                if (LastTimeChanged + 3 * CGC.i.NetworkCondition.PingTime > CGC.time)
                {
                    CubeDirection = LastPosition - transform.position;
                }
            }
            else
            {
                CubeDirection = LastPosition - transform.position;
                LastTimeChanged = CGC.time;
            }

            LastPosition = transform.position;
        }
    }
}
