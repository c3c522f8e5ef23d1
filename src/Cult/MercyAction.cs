/*
 * Point skill that converts a hostile, visible, convertible person whose health is below the
 * descriptor's maxTargetHpPercent; the same check filters particles and gates execution.
 */
namespace Cult
{
    public class MercyAction : PointSkillAction
    {
        public MercyAction()
        {
            _shouldShowParticles = CanShowMercy;
        }

        public MercyAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
            _shouldShowParticles = CanShowMercy;
        }

        /// <summary>
        /// Getter-only auto-properties with no initializer, so both overrides return null.
        /// </summary>
        protected override StatData StrengthData { get; }
        protected override ActionStatistics ActionStatistics { get; }

        public override bool TryToExecute()
        {
            if (targetOfAction is PersonObject person && CanShowMercy(person))
            {
                if (base.TryToExecute())
                {
                    targetOfAction.TryInstantConvert(ActingOnMapObject.Cult);
                    UnActivateAction();
                    return true;
                }
            }

            // Returns false without deactivating the action when either the target check or the
            // base execution fails.
            return false;
        }

        private bool CanShowMercy(PersonObject unit)
        {
            Cult cult = ActingOnMapObject.Cult;
            return unit != null && unit.IsHostileTo(ActingOnMapObject) && !unit.HasHiddenIdentity
                                && unit.CanBeingConverted(cult) && unit.IsBelowHpPercent(descriptor.maxTargetHpPercent);
        }
    }
}
