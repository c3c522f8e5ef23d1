using System.Collections;
using UnityEngine;

namespace Cult{
    /// <summary>
    /// Point skill that walks the killer to the target, then deals powerOfAction damage through
    /// IAtackable.
    /// </summary>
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
                if (targetOfAction != null && targetOfAction is PersonObject) {
                    killer = ActingOnMapObject as PersonObject;
                    assassinationTarget = targetOfAction as PersonObject;
                    
                    // Stopping for performing assassination
                    killer.person.ActiveInteraction = new Talk(killer.person);
                    killer.person.OrderInteraction = new Talk(killer.person);
                 
                    // Setting moving to target
                    Vector3 targetPosition = assassinationTarget.transform.position;
                    // The destination is fixed at the target's position at issue time; the
                    // coroutine below checks the live distance.
                    killer.person.OrderStrategy = new MoveToPositionStrategy(killer.person, targetPosition, -1f);

                    // This runs on CGC's MonoBehaviour so it outlives this action object.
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
            // A squared distance of 25 means the strike happens within 5 units. The loop has no
            // timeout, and counter is never read.
            while ((killer.transform.position - assassinationTarget.transform.position).sqrMagnitude >= 25f)
            {
                yield return new WaitForSeconds(0.1f);
                counter += 0.1f;
            }
            
            killer.StartAnimation(EAnimationParameter.Assassination);
            CGC.i.StartCoroutine(deactivateBool());
            // Damage is dealt at once; the animation is stopped after 0.6 s by deactivateBool.
            assassinationTarget.doDamage(this, true);
            // Shoot is restored as the interaction after the strike.
            killer.person.OrderInteraction = new Shoot(killer.person);
            killer.person.ActiveInteraction = new Shoot(killer.person);
            
        }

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

    }
    
}
