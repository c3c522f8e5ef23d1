/*
 * Point skill that converts one targeted person to the actor's cult at once. Before the base
 * execution it rejects missing, prophet, scanning drone and allied targets and a full believers
 * limit. It then raises the faith cost for this attempt only and restores the stored value
 * whatever the outcome.
 */
namespace Cult
{
    public class InstantConvertAction : PointSkillAction
    {
        public InstantConvertAction()
        {
            // Particles mark only persons that can be converted to the acting cult.
            _shouldShowParticles = IsProperTarget;
        }

        public InstantConvertAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
            _shouldShowParticles = IsProperTarget;
        }

        private bool IsProperTarget(PersonObject target)
        {
            return target.CanBeConverted(ActingPersonObject.Cult);
        }

        public override bool TryToExecute()
        {
            PersonObject personObject = ActingOnMapObject as PersonObject;
            PersonObject person = targetOfAction as PersonObject;
            // Keeps the configured cost so the field can be put back after the attempt, because
            // the field is overwritten below.
            int baseFaithCost = faithCost;
            if (personObject != null && person != null && !person.IsProphet &&
                person.PersonType != EPersonType.ScanningDrone)
            {
                if (!personObject.CheckBelieversLimit())
                {
                    UnActivateAction(true);
                    return false;
                }

                if (targetOfAction.IsAllyTo(ActingOnMapObject))
                {
                    UnActivateAction(true);
                    return false;
                }

                // Doubles the stored cost for this attempt; the field is restored afterwards.
                // For a police guard the cost is instead activationDistance times 1.125, e.g. 8
                // gives 9.
                faithCost *= 2;
                if (person.PersonType == EPersonType.PoliceGuard)
                {
                    faithCost = (int) (activationDistance * 1.125f);
                }
            }
            else
            {
                UnActivateAction(true);
                return false;
            }

            // Short-circuit order: base.TryToExecute runs only if the person can be converted, and
            // TryInstantConvert runs only if the base succeeds.
            bool converted = person.CanBeConverted(ActingOnMapObject.Cult) && base.TryToExecute() &&
                person.TryInstantConvert(ActingOnMapObject.Cult);
            // Restored before either return, so the doubled or guard cost never outlives this
            // call.
            faithCost = baseFaithCost;
            if (converted)
            {
                UnActivateAction();
                return true;
            }

            UnActivateAction(true);
            return false;
        }
    }
}
