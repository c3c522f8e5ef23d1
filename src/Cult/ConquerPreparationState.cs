/*
 * Plays the conquer animation at once on entry. When preparation ends it changes to a
 * ConquerActiveState and passes on the idle state it came from.
 */
using UnityEngine;
using Cult.StateMachine;

namespace Cult
{
    public class ConquerPreparationState : PreparationState
    {
        public IdleState backingState;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.ConquereBuilding);
        }
        
        protected override void End()
        {
            var nextState = new ConquerActiveState();
            nextState.backingState = backingState;
            StateMachine.ChangeState(nextState);
        }
    }
}
