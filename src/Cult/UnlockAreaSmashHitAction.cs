/*
 * Adds no behavior of its own; unlocking, visibility and statistics all come from UnlockAction.
 */
namespace Cult
{
    public class UnlockAreaSmashHitAction : UnlockAction
    {
        public UnlockAreaSmashHitAction()
        {
        }

        public UnlockAreaSmashHitAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType)
        {
            
        }
    }
}
