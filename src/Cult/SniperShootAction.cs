/*
 * A targeted sniper shot, plus a small damage record. SniperShootAction passes its power and actor
 * as the IAtackable damage source to SniperShotActionState. SplashDamage carries a fixed damage
 * and killer for the same interface.
 */
using Apex.ValueProviders;
using UnityEngine;

namespace Cult
{
    public class SniperShootAction : PointSkillAction, IAtackable
    {
        public SniperShootAction()
        {
            // Assigns the method group as a delegate, so particles are shown based on the same
            // target rule that execution uses.
            _shouldShowParticles = HasProperTarget;
        }
        
        public SniperShootAction(OnMapObject actingOnMapObject, PossibleActions actionType) 
            : base(actingOnMapObject, actionType, 0)
        {
            _shouldShowParticles = HasProperTarget;
        }

        protected override ActionStatistics ActionStatistics { get; }

        /// <summary>
        /// The damage dealt equals the action's power, and the actor is reported as the killer.
        /// </summary>
        public float getDmg()
        {
            return powerOfAction;
        }

        public OnMapObject getKiller()
        {
            return ActingOnMapObject;
        }

        public override bool TryToExecute()
        {
            // Targets that are not PersonObjects become null and fail HasProperTarget.
            PersonObject target = targetOfAction as PersonObject;
            if(HasProperTarget(target))
            {
                if(base.TryToExecute())
                {
                    ActingPersonObject.StateMachine.ChangeState(new SniperShotActionState(this));
                    AudioController.AudioSfxPurifierSniperShot(ActingOnMapObject.transform.position);
                    UnActivateAction(false);
                    return true;
                }
            }
            // Any failure, including a base execution failure after a valid target, cancels the
            // action.
            UnActivateAction();
            return false;
        }

        private bool HasProperTarget(PersonObject targetedUnit)
        {
            // Prophets, hidden-identity units and the actor's allies are not valid targets.
            return targetedUnit != null && !targetedUnit.IsProphet && !targetedUnit.HasHiddenIdentity && !targetedUnit.IsAllyTo(ActingOnMapObject);
        }
    }
    
    /// <summary>
    /// Holds the damage and killer given to the constructor and returns them unchanged.
    /// </summary>
    internal class SplashDamage : IAtackable
    {
        private float damage;
        private OnMapObject killer;
        
        public SplashDamage(float damage, OnMapObject killer)
        {
            this.damage = damage;
            this.killer = killer;
        }

        public float getDmg()
        {
            return damage;
        }

        public OnMapObject getKiller()
        {
            return killer;
        }
    }
}
