/*
 * Unlock action with only constructors; every behaviour is inherited from UnlockAction.
 */
namespace Cult{
    public class UnlockSniperShotAction : UnlockAction {
        public UnlockSniperShotAction () { }
        public UnlockSniperShotAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) {}
    }
}
