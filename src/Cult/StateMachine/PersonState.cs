/*
 * Base for person states. It gives access to the person's active interaction and uses _stateEnded
 * to track whether the state was exited since its last entry.
 */
using DG.Tweening;
using UnityEngine;

namespace Cult.StateMachine
{
    public abstract class PersonState : State
    {
        protected bool _stateEnded;

        protected Interaction ActiveInteraction => actingPersonObject.person.ActiveInteraction;

        public override void OnStateEnter()
        {
            _stateEnded = false;
        }

        public override void Update() { }

        public override void OnStateExit()
        {
            _stateEnded = true;
        }

        protected virtual void SetDetermination() { }
    }
}
