/*
 * Unlock action with only constructors; all its behaviour comes from UnlockAction.
 */
namespace Cult{
    public class UnlockShieldOfGodAction : UnlockAction {
        public UnlockShieldOfGodAction () { }
        public UnlockShieldOfGodAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) {}
    }
}
