/*
 * Promotion action whose post-promotion step has the acting person call MakeNewCyberDoge; both
 * constructors pass a cost of 0.
 */
namespace Cult
{
    public class PromoteToBomberAction : PromoteAction
    {
        public PromoteToBomberAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        public PromoteToBomberAction(OnMapObject actingOnMapObject, PossibleActions actionType, bool isFree) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        internal override void AfterPromotionActions()
        {
            // Expects the actor to be a PersonObject, because the as-cast gives null otherwise.
            PersonObject po = ActingOnMapObject as PersonObject;
            po.MakeNewCyberDoge();
        }
    }
}
