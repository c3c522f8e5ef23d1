/*
 * Area skill that, once the base execution succeeds, plays the god's ray sound, puts the actor
 * into GodsRayActionState and deactivates itself with false.
 */
namespace Cult
{
    public class GodsRayAction : AreaSkillAction
    {
        public GodsRayAction()
        {
            // Particles mark only targets that do not hide their identity and that
            // ShouldDoDamageTo accepts.
            _shouldShowParticles = IsProperTarget;
        }

        public GodsRayAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
            _shouldShowParticles = IsProperTarget;
        }

        private bool IsProperTarget(PersonObject target)
        {
            return !target.HasHiddenIdentity && ShouldDoDamageTo(target);
        }

        internal override void OnButtonHoverActionArea(bool shouldShow)
        {
            // The hover preview shows the area in the hover indicator state, passing false as the
            // second argument.
            InternalShowActionArea(shouldShow, false, _indicatorHoverState);
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                AudioController.AudioSfxProphetGodsRay(ActingOnMapObject.transform.position);
                ActingPersonObject.StateMachine.ChangeState(new GodsRayActionState(this));
                UnActivateAction(false);
                return true;
            }

            return false;
        }
    }
}
