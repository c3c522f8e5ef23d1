/*
 * The prophet sends a drone to smash a point. Entry derives a speed multiplier from the animation,
 * scales the time of the send event by it, forces idle and starts the animation. Once the timer
 * passes that moment, Update throws one drone. Damage comes only from the drone's hit callback,
 * not at throw time. The hit spawns particles and the action's object at the target point and
 * damages persons within the action's scale. The caster and the action's power are exposed as
 * killer and damage through IAtackable.
 */
using UnityEngine;

namespace Cult
{
    public class DroneSmashHitActionState : ActionState, IAtackable
    {
        private float _droneAttackTime;
        private bool _attacked;
        private const float SMASH_PARTICLE_DESPAWN_TIME = 2f;
        private const float DESPAWN_TIME = 5f;
        private ProphetDrones _prophetDrones;
        private const float ANIMATION_TIME = 2f;
        private string _actionAnimationName = "Prophet_sendDrones";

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

        public DroneSmashHitActionState(ActionBase action) : base(action, ANIMATION_TIME)
        {
        }

        public DroneSmashHitActionState()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            
            CalculateActionMultiplierFrom(_actionAnimationName, ANIMATION_TIME);
            // Dividing by the multiplier shortens the wait when the animation plays faster. For
            // example, an event at 1.2 s with a multiplier of 1.5 fires at 0.8 s.
            _droneAttackTime = actingPersonObject.EventTime(_actionAnimationName, "SendDrone") / _actionMultiplier;
            actingPersonObject.ForceImmediateIdle();

            actingPersonObject.StartAnimation(EAnimationParameter.DroneSmashHit);
        }

        public override void Update()
        {
            base.Update();

            if (!_attacked && _timer > _droneAttackTime)
            {
                // Set before the throw so that only one drone is sent per state.
                _attacked = true;
                ThrowDrone();
            }
        }

        private void ThrowDrone()
        {
            // OnDroneHit runs when the drone arrives, so damage and particles follow the drone's
            // travel time, not the timer.
            ProphetDrones.SendRandomDroneToPoint(_action.TargetOfActionPosition, OnDroneHit);
        }

        private void OnDroneHit()
        {
            var smashParticles = GameFlowController.i.PrefabsManager.Particles.skillsParticles.smashHitParticles.SmashHitUnderProphet;
            PoolManager.SpawnAndDespawnAfter(smashParticles, _action.TargetOfActionPosition, SMASH_PARTICLE_DESPAWN_TIME);
            PoolManager.SpawnAndDespawnAfter(_action.objectToInstantiate, _action.TargetOfActionPosition, DESPAWN_TIME);
            DoDamageInSelectedArea();
        }

        private void DoDamageInSelectedArea()
        {
            // The sphere radius is the action's scale, and only persons are tested. Buildings are
            // not damaged here.
            Collider[] hitColliders = Physics.OverlapSphere(_action.TargetOfActionPosition, _action.scaleOfAction, (int)PersonsLayerMask);
            TryToDoDamageToHits(hitColliders);
        }

        public float getDmg()
        {
            return _action.powerOfAction;
        }

        public OnMapObject getKiller()
        {
            return actingPersonObject;
        }
    }
}
