/*
 * Assassination skill. On execution the actor halts with a Talk interaction and is ordered to walk
 * to the chosen person. A coroutine then re-aims the walk every 0.1 seconds until the actor is
 * close, plays the animation, damages the target with this action as the source and restores
 * Shoot. The killer and target fields are shared between TryToExecute and the coroutines, so they
 * always hold the latest assassination started.
 */
using System.Collections;
using UnityEngine;

namespace Cult{
    public class AssassinateAction : PointSkillAction, IAtackable {
        public AssassinateAction ()
        {
        }

        public AssassinateAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) {
            
        }


        public override bool TryToExecute ()
        {
            if (base.TryToExecute()) {
                // Only a person target can be assassinated; anything else cancels the action and
                // reports failure.
                if (targetOfAction != null && targetOfAction is PersonObject) {
                    killer = ActingOnMapObject as PersonObject;
                    assassinationTarget = targetOfAction as PersonObject;
                    
                    // Stopping for performing assassination
                    killer.person.ActiveInteraction = new Talk(killer.person);
                    killer.person.OrderInteraction = new Talk(killer.person);
                 
                    // Setting moving to target
                    Vector3 targetPosition = assassinationTarget.transform.position;
                    // The destination starts at the target's position at issue time; the
                    // coroutine below follows the live position, until another order replaces
                    // this one, and checks the live distance.
                    _chaseStrategy = new MoveToPositionStrategy(killer.person, targetPosition, -1f);
                    killer.person.OrderStrategy = _chaseStrategy;

                    // The chase runs on CGC.i's coroutine host, so it keeps going after this
                    // action is deactivated just below.
                    CGC.i.StartCoroutine(GoingToTarget());
                } else {
                    UnActivateAction(true);
                    return false;
                }

                UnActivateAction(false);
                return true;
            }

            return false;
        }
        
        private IEnumerator GoingToTarget()
        {
            float counter = 0;
            Vector3 lastTargetPosition = assassinationTarget.transform.position;
            bool isChasing = true;
            // The threshold is a squared distance, so the strike needs the actor closer than 5
            // units; an offset of (3, 0, 4), squared length exactly 25, still keeps chasing.
            while (assassinationTarget != null && (killer.transform.position - assassinationTarget.transform.position).sqrMagnitude >= 25f)
            {
                Vector3 liveTargetPosition = assassinationTarget.transform.position;
                // Once another order has replaced the chase, the killer is no longer steered.
                if (killer.person.OrderStrategy != _chaseStrategy && killer.person.OrderStrategy != null)
                    isChasing = false;
                // Orders are reissued only on an actual change of target position, so a target
                // standing still gets no new move orders.
                if (liveTargetPosition != lastTargetPosition && isChasing) {
                    _chaseStrategy = new MoveToPositionStrategy(killer.person, liveTargetPosition, -1f);
                    killer.person.OrderStrategy = _chaseStrategy;
                    lastTargetPosition = liveTargetPosition;
                }
                yield return new WaitForSeconds(0.1f);
                counter += 0.1f;
            }
            
            // If the target reference became null before the actor got close, no damage is dealt;
            // only the Shoot interactions are restored.
            if (assassinationTarget == null) {
                killer.person.OrderInteraction = new Shoot(killer.person);
                killer.person.ActiveInteraction = new Shoot(killer.person);
                yield break;
            }
            
            killer.StartAnimation(EAnimationParameter.Assassination);
            CGC.i.StartCoroutine(deactivateBool());
            // This action itself is passed as the attacker; through IAtackable it exposes
            // powerOfAction as damage and the actor as killer.
            assassinationTarget.doDamage(this, true);
            killer.person.OrderInteraction = new Shoot(killer.person);
            killer.person.ActiveInteraction = new Shoot(killer.person);
            
        }

        /// <summary>
        /// Clears the assassination animation 0.6 seconds after it was started.
        /// </summary>
        IEnumerator deactivateBool()
        {
            yield return new WaitForSeconds(0.6f);
            killer.StopAnimation(EAnimationParameter.Assassination);
        }
        public float getDmg()
        {
            return powerOfAction;
        }
        
        
        public OnMapObject getKiller()
        {
            return ActingOnMapObject;
        }
        

        private PersonObject killer;
        private PersonObject assassinationTarget;
        private MoveToPositionStrategy _chaseStrategy;

    }
    
}
