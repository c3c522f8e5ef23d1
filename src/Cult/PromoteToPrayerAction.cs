/*
 * Promotion action whose post-promotion step turns on auto heal and sets the person's order,
 * interaction and resource strategy to Pray; both constructors pass a cost of 0.
 */
namespace Cult
{
    public class PromoteToPrayerAction : PromoteAction
    {
        public PromoteToPrayerAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        public PromoteToPrayerAction(OnMapObject actingOnMapObject, PossibleActions actionType, bool isFree) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        internal override void AfterPromotionActions()
        {
            ActingPersonObject.actionSettings.AutoHealOn = true;
            Person person = ActingPersonObject.person;
            person.SetOrderInteractionAndGainResourcesStrategy(Interaction.Interactions.Pray);
        }
    }
}
