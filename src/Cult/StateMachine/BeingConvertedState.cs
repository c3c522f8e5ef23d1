/*
 * A two-second effect that plays the being-converted animation at once. Neutral, peaceful persons
 * also get a DuringConvert modifier. On exit it forces Idle only when the person is no longer
 * being converted, so an ongoing conversion keeps its animation.
 */
namespace Cult.StateMachine
{
    public class BeingConvertedState : EffectState
    {
        public BeingConvertedState()
        {
        }

        public override void OnStateEnter()
        {
            // Set before the base entry runs. The base entry only resets the timer, and Update
            // compares the timer against this value.
            _effectTime = 2f;
            base.OnStateEnter();

            if (actingPersonObject.Cult.IsNeutral && actingPersonObject.IsPeaceful())
            {
                actingPersonObject.StartModifier(ModifierDescriptor.EModifierType.DuringConvert);
            }
            
            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.BeingConverted);
        }

        public override void OnStateExit()
        {
            base.OnStateExit();

            if (!actingPersonObject.IsDuringConverting)
            {
                actingPersonObject.ForceImmediateAnimation(EAnimationParameter.Idle);
            }
        }
    }
}
