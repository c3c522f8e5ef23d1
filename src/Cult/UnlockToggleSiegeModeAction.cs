/*
 * Unlock action with only constructors; every behaviour is inherited from UnlockAction.
 */
namespace Cult{
    public class UnlockToggleSiegeModeAction : UnlockAction {
        public UnlockToggleSiegeModeAction () { }
        public UnlockToggleSiegeModeAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }
}
