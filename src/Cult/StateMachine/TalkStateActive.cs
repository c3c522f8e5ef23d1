/*
 * On entry, if the target is within talking distance, puts the target's state machine into a new
 * TalkStateActive as well. The acting person then switches straight to the talking animation. The
 * activation time comes from StateTimes.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public class TalkStateActive : ActiveState
    {
        internal override float ActivationTime => StateTimes.TalkStateActive;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (actingPersonObject.Target != null && ShouldStartTalk(actingPersonObject.Target))
            {
                actingPersonObject.Target.GetComponent<StateMachine>().ChangeState(new TalkStateActive());
            }

            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.Talking);
        }

        private bool ShouldStartTalk(OnMapObject target)
        {
            float sqrDist = (actingPersonObject.transform.position - target.transform.position).sqrMagnitude;
            // Squared talking distance is compared with squared distance to avoid a square root.
            // For example, a talking distance of 3 gives 9, so a target 2.5 units away (6.25)
            // qualifies.
            float talkingDistance = GameFlowController.i.GameMechanicsParameters.distances.talkingDistance * GameFlowController.i.GameMechanicsParameters.distances.talkingDistance;
            return target != null && sqrDist <= talkingDistance;
        }
    }
}
