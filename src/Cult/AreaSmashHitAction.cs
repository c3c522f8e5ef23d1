/*
 * Area smash skill. Particles mark only enemies the skill would damage and whose identity is not
 * hidden. A successful execution switches the actor to the smash state and plays its sound.
 */
namespace Cult{
    public class AreaSmashHitAction : AreaSkillAction {
        public AreaSmashHitAction() {
            _shouldShowParticles = IsProperTarget;
        }

        public AreaSmashHitAction (OnMapObject actingOnMapObject,
                                   PossibleActions actionType)
            : base(actingOnMapObject, actionType)
        {
            // Only this constructor blocks approaching; the parameterless one leaves the inherited
            // value.
            _blockApproaching = true;
            _shouldShowParticles = IsProperTarget;
        }

        protected override ActionStatistics ActionStatistics { get; }

        private bool IsProperTarget(PersonObject target) {
            return ! target.HasHiddenIdentity && ShouldDoDamageTo(target);
        }

        internal override void OnButtonHoverActionArea(bool shouldShow) {
            InternalShowActionArea(shouldShow, false, _indicatorHoverState);
        }

        public override bool TryToExecute ()
        {
            if (base.TryToExecute()) {
                ActingPersonObject.StateMachine.ChangeState(new AreaSmashHitActionState(this));
                AudioController.AudioSfxPenitentAreaSmashHit(ActingOnMapObject.transform.position);
                UnActivateAction(false);
                return true;
            }
            // A failed execution deactivates the action as cancelled, through the default
            // argument.
            UnActivateAction();
            return false;
        }
    }
}
