/*
 * Photon RPC pair for shots. CmdShoot runs on the master client and forwards RpcShoot to all other
 * clients. RpcShoot acts only on a non-master client that holds a spawned projectile, where it
 * resolves the target and shooter PhotonViews from their ids. Shooter finds the owning
 * PersonObject lazily from the parents.
 */
using UnityEngine;

namespace Cult
{
    public class ProjectileController : Photon.PunBehaviour
    {
        private Projectile _projectileSpawned;
        private PersonObject _shooter;
        private PersonObject Shooter
        {
            get
            {
                // Looked up on first use and cached afterwards.
                if (_shooter == null)
                {
                    _shooter = GetComponentInParent<PersonObject>();
                }
                return _shooter;
            }
        }

        [PunRPC]
        protected void RpcShoot(int targetId, int shooterId)
        {
            // Skipped on the master client and while no projectile is spawned on this client.
            if (!PhotonNetwork.isMasterClient && _projectileSpawned != null)
            {
                var target = PhotonView.Find(targetId);
                var myPerson = PhotonView.Find(shooterId);
            }
        }

        [PunRPC]
        protected void CmdShoot(int targetId, int shooterId)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Sent to Others, so the master does not receive its own RpcShoot.
                photonView.RPC("RpcShoot", PhotonTargets.Others, targetId, shooterId);
            }
        }
    }
}
