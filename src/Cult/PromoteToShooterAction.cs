/*
 * Promotion action with no setup of its own; both constructors pass a cost of 0, and the target
 * type comes from the descriptor.
 */
namespace Cult
{
    public class PromoteToShooterAction : PromoteAction
    {
        public PromoteToShooterAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType, 0)
        {
        }

        public PromoteToShooterAction(OnMapObject actingOnMapObject, PossibleActions actionType, bool isFree) : base(
            actingOnMapObject, actionType, 0)
        {
        }
    }
}
