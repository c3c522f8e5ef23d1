/*
 * Promotion action with one constructor that passes a cost of 0, and no setup of its own.
 */
namespace Cult
{
    public class PromoteToStealtherAction : PromoteAction
    {
        public PromoteToStealtherAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType, 0)
        {
        }
    }
}
