/*
 * A timed person state. Entry resets the timer, and Update adds each frame's time. Once the timer
 * exceeds _effectTime (one second by default), the effect ends by switching to the active
 * interaction's idle state. That switch happens only while this is still the current state, so a
 * state that has been replaced does not switch again. Activate and Deactivate do nothing.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public class EffectState : PersonState
    {
        protected float _timer;
        protected float _effectTime = 1f;

        public EffectState()
        {
        }

        public EffectState(float time)
        {
            _effectTime = time;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            _timer = 0;
        }

        public override void Update()
        {
            base.Update();
            _timer += Time.deltaTime;

            if (_timer > _effectTime)
            {
                if (StateMachine.CurrentState == this)
                {
                    EndEffect();
                }
            }
        }

        protected virtual void EndEffect()
        {
            if (ActiveInteraction != null)
            {
                StateMachine.ChangeState(actingPersonObject.ActiveInteraction.GetIdleState());
            }
            else
            {
                // The state is left unchanged here, so while the timer stays past the effect time,
                // this branch logs on every frame.
                Debug.LogError("Active interaction is null and get Idle State cannot be called.");
            }
        }

        public override void Activate()
        {
        }

        public override void Deactivate()
        {
        }
    }
}
