namespace Cult
{
    public class PromoteToPriestAction : PromoteAction
    {
        public PromoteToPriestAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        public PromoteToPriestAction(OnMapObject actingOnMapObject, PossibleActions actionType, bool isFree) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        /// <summary>
        /// Runs after the base execute, which also succeeds when cancelling an upgrade; these
        /// settings apply only when a promotion starts.
        /// </summary>
        public override bool TryToExecute()
        {
            bool cancelsUpgrade = ActingPersonObject.IsCurrentlyPromoting;
            bool result = base.TryToExecute();
            if (result && !cancelsUpgrade)
            {
                PersonObject po = ActingOnMapObject as PersonObject;
                // A very large value keeps the priest from being treated as far from the prophet.
                po.closeToProphetDistance = 10000;
                po.person.ActiveStrategy = new GuardPlaceStrategy(po.person);
            }

            return result;
        }
    }
}
