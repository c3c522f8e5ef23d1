/*
 * The prophet sends a drone that releases an insanity cloud at the target point. Entry derives a
 * speed multiplier from the animation, scales the time of the send event by it, forces idle and
 * starts the animation. Once the timer passes that time, Update throws one drone. When it hits,
 * the action's object is spawned at the point for the action's duration. Every non-robotic person
 * within the action's scale then gets an Insanity modifier for the same duration. This action
 * deals no damage.
 */
using UnityEngine;

namespace Cult
{
    public class InsanityActionState : ActionState
    {
        private bool _attacked;
        private float _droneAttackTime;

        private ProphetDrones _prophetDrones;
        private const float ANIMATION_TIME = 2f;
        private string _actionAnimationName = "Prophet_sendInsanityDrone";

        private ProphetDrones ProphetDrones
        {
            get
            {
                if (_prophetDrones == null)
                {
                    _prophetDrones = actingPersonObject.model.GetComponentInChildren<ProphetDrones>();
                }

                return _prophetDrones;
            }
        }

        public InsanityActionState(ActionBase action) : base(action, ANIMATION_TIME)
        {
        }

        public InsanityActionState()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            
            CalculateActionMultiplierFrom(_actionAnimationName, ANIMATION_TIME);
            // For example, an event at 1.0 s with a multiplier of 2 fires at 0.5 s.
            _droneAttackTime = actingPersonObject.EventTime(_actionAnimationName, "SendInsanityDrone") / _actionMultiplier;
            actingPersonObject.ForceImmediateIdle();

            actingPersonObject.StartAnimation(EAnimationParameter.Insanity);
        }

        public override void Update()
        {
            base.Update();

            if(!_attacked && _timer > _droneAttackTime)
            {
                // Set before the throw so that later frames send no second drone.
                _attacked = true;
                ThrowDrone();
            }
        }

        private void ThrowDrone()
        {
            ProphetDrones.SendRandomDroneToPoint(_action.TargetOfActionPosition, OnDroneHit);
        }

        private void OnDroneHit()
        {
            // The cloud object lives for the action's duration, the same span the modifier gets
            // below.
            PoolManager.SpawnAndDespawnAfter(_action.objectToInstantiate, _action.TargetOfActionPosition, _action.durationTime);
            UseInsanityCloud();
        }

        private void UseInsanityCloud()
        {
            Collider[] hitColliders = Physics.OverlapSphere(_action.TargetOfActionPosition, _action.scaleOfAction, (int)PersonsLayerMask);

            foreach (Collider collider in hitColliders)
            {
                PersonObject targetPersonObject = collider.GetComponent<PersonObject>();

                if (targetPersonObject != null && CanBecomeInsane(targetPersonObject))
                {
                    // Persons already hit by an earlier cloud are not checked, so StartModifier is
                    // called on them again.
                    targetPersonObject.StartModifier(ModifierDescriptor.EModifierType.Insanity, _action.durationTime);
                }
            }
        }

        private bool CanBecomeInsane(PersonObject targetPersonObject)
        {
            // The only condition tested is isRobotic, so every non-robotic person qualifies,
            // allies included.
            bool targetIsNotAPriest = !targetPersonObject.isRobotic;
            return targetIsNotAPriest;
        }
    }
}
