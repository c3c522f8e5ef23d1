/*
 * Area skill that sends the actor to a spot and detonates it there. Execution checks that the spot
 * is set and lies within activationDistance. A coroutine on the map object then orders the move
 * and polls every 0.1 seconds until the actor is within 5 units, and then it explodes.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class RunningBombAction : AreaSkillAction
    {
        public RunningBombAction()
        {
        }
        
        public RunningBombAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject, actionType)
        {
        }

        public RunningBombAction(OnMapObject actingOnMapObject, PossibleActions actionType, int cost) : base(actingOnMapObject, actionType, cost)
        {
        }

        public override bool TryToExecute()
        {
            if (!base.TryToExecute()) return false;
            
            Debug.Log("RunningBombAction: TryToExecute");
            
            // Units not of the local player's faction take their own position as the target.
            if (!ActingPersonObject.IsLocalPlayerFaction)
                TargetOfActionPosition = ActingPersonObject.Position;
            
            // A target within 0.1 of the world origin counts as unset and is rejected, like one at
            // or beyond activationDistance.
            if (TargetOfActionPosition.magnitude > 0.1f && Vector3.Distance(ActingOnMapObject.transform.position, TargetOfActionPosition) < activationDistance)
            {
                ChoosePlaceToDie(TargetOfActionPosition, 5);
            }
            else
            {
                UnActivateAction(true);
                return false;
            }
            
            // Deactivates with true on success as well, after the coroutine has started.
            UnActivateAction(true);
            return true;
        }

        internal void ChoosePlaceToDie(Vector3 placeToDie, float distance)
        {
            // Runs the coroutine on the acting map object, so its lifetime follows that object.
            ActingOnMapObject.StartCoroutine(GoingToDetonate(placeToDie, distance));
        }

        IEnumerator GoingToDetonate(Vector3 placeToDie, float distance)
        {
            ActingOnMapObject.Cult.player.OrderNewDestination(placeToDie, ActingOnMapObject, false);

            // Rechecked every 0.1 seconds; with the distance of 5 passed from TryToExecute, the
            // actor explodes once it is 5 units or closer to the spot.
            while (Vector3.Distance(placeToDie, ActingOnMapObject.transform.position) > distance)
            {
                yield return new WaitForSeconds(0.1f);
            }
            ActingPersonObject.Explode(actionType);
        }
    }
}
