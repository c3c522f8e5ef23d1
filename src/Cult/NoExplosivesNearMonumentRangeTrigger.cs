/*
 * Runs only while arsenal is not among the local cult's buildings. It then activates when any
 * collider in a sphere of activationRange around this object, filtered by a fixed layer mask,
 * belongs to an OnMapObject of the local player's cult.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class NoExplosivesNearMonumentRangeTrigger : RangeTrigger
    {
        [Required]
        public OnMapObject arsenal;

        public override void activationCheck()
        {
            if (arsenal != null && !CGC.i.PlayersControler.localPlayer.Cult.buildings.Contains(arsenal as Building))
            {
                Collider[] affected = Physics.OverlapSphere(transform.position, activationRange, 196608);

                foreach (var foundObject in affected)
                {
                    var nearbyObject = foundObject.GetComponent<OnMapObject>();

                    if (nearbyObject != null && nearbyObject.Cult == CGC.i.PlayersControler.localPlayer.Cult)
                    {
                        // There is no break, so activate() can be called once for each matching
                        // collider in a single check.
                        activate();
                    }
                }
            }
        }
    }
}
