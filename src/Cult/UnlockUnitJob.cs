/*
 * After the base activation, unlocks the given action type as a technology for the local player's
 * cult.
 */
namespace Cult
{
    public class UnlockUnitJob : Job
    {
        public ActionBase.PossibleActions actionType;

        public UnlockUnitJob() {}

        public override void activate()
        {
            base.activate();
            CGC.i.PlayersControler.localPlayer.Cult.UnlockTechnology(actionType);
        }
    }
}
