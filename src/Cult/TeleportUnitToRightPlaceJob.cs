/*
 * When activated, moves a living unit to teleportLocation if the unit is farther than radius from
 * whereSupposeToBe; the base activation runs either way.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    public class TeleportUnitToRightPlaceJob : Job
    {
        [FormerlySerializedAs("fallin"), Required] public OnMapObject unit;
        [Required] public GameObject whereSupposeToBe;
        [Required] public GameObject teleportLocation;
        public float radius;

        public override void activate()
        {
            if (unit != null && !unit.IsDead() && whereSupposeToBe != null)
            {
                // With radius 5, a unit 7 away is teleported and one 4 away is left in place; the
                // teleport target is teleportLocation, not the centre checked here.
                if ((unit.transform.position - whereSupposeToBe.transform.position).magnitude > radius)
                {
                    CGC.i.PlayersControler.localPlayer.CheatTeleportToLocation(teleportLocation.transform.position,
                        unit);
                }
            }

            base.activate();
        }

        private void OnDrawGizmosSelected()
        {
            if (whereSupposeToBe != null)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(whereSupposeToBe.transform.position, radius);
            }
        }
    }
}
