/*
 * Promotion action whose post-promotion step calls the owning player's HackerPromoted and sets the
 * person's order, interaction and resource strategy to Earn.
 */
namespace Cult
{
    public class PromoteToHackerAction : PromoteAction
    {
        public PromoteToHackerAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        public PromoteToHackerAction(OnMapObject actingOnMapObject, PossibleActions actionType, bool isFree) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        internal override void AfterPromotionActions()
        {
            ActingOnMapObject.Cult.player.HackerPromoted();
            // The cast expects the actor to be a PersonObject, because the as-cast gives null
            // otherwise.
            Person person = (ActingOnMapObject as PersonObject).person;
            person.SetOrderInteractionAndGainResourcesStrategy(Interaction.Interactions.Earn);
        }
    }
}
