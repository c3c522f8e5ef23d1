/*
 * State machine on a person. It starts in TalkState on Awake, binds that state to itself on Start
 * and forwards each update to the current state.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public class PersonStateMachine : StateMachine
    {
        private void Awake()
        {
            _currentState = new TalkState();
        }

        private void Start()
        {
            CurrentState.SetMachineState(this);
        }

        public override void UpdateStateMachine()
        {
            CurrentState.Update();
        }
        
        public void InstantiateParticle(GameObject particle, Vector3 position, Quaternion rotation)
        {
            Instantiate(particle, position, rotation);
        }
    }
}
