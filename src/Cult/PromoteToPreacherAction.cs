/*
 * Promotion action whose post-promotion step gives the person a SeekingStrategy and a Convert
 * interaction and turns on auto convert.
 */
namespace Cult
{
    public class PromoteToPreacherAction : PromoteAction
    {
        public PromoteToPreacherAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        public PromoteToPreacherAction(OnMapObject actingOnMapObject, PossibleActions actionType, bool isFree) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        internal override void AfterPromotionActions()
        {
            PersonObject po = ActingOnMapObject as PersonObject;
            // Strategy and interaction are assigned directly here, not through
            // SetOrderInteractionAndGainResourcesStrategy.
            po.person.ActiveStrategy = new SeekingStrategy(po.person);
            po.person.ActiveInteraction = new Convert(po.person);
            po.actionSettings.AutoConvertOn = true;
        }
    }
}
