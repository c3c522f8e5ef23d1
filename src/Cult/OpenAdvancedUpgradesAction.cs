/*
 * Action that opens the person panel's tech upgrades panel; it skips the base execution checks and
 * always reports success.
 */
namespace Cult
{
    public class OpenAdvancedUpgradesAction : ActionBase
    {
        public OpenAdvancedUpgradesAction()
        {
        }

        public OpenAdvancedUpgradesAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType)
        {
            ActingOnMapObject = actingOnMapObject;
        }

        public override bool TryToExecute()
        {
            CGC.i.PersonPanelControl.OpenTechUpgradesPanel();
            return true;
        }
    }
}
