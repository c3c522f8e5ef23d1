/*
 * Action that closes the person panel's tech upgrades panel; it skips the base execution checks
 * and always reports success.
 */
namespace Cult
{
    public class ExitAdvancedUpgradesAction : ActionBase
    {
        public ExitAdvancedUpgradesAction()
        {
        }

        public ExitAdvancedUpgradesAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType)
        {
            // ActingOnMapObject is assigned again after the base constructor has run.
            ActingOnMapObject = actingOnMapObject;
        }

        public override bool TryToExecute()
        {
            CGC.i.PersonPanelControl.ExitTechUpgradesPanel();
            return true;
        }
    }
}
