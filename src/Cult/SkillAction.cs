/*
 * Serves as the base for skill actions. After a successful execution by an actor owned by a
 * non-human player, it records that player's level time of use in lastTimeSkillUsed.
 */
namespace Cult
{
    public class SkillAction : ActionBase
    {
        public SkillAction()
        {
        }

        public SkillAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject, actionType)
        {
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                // A null actor still counts as success; only the timestamp is skipped.
                if (ActingOnMapObject != null)
                {
                    if (ActingOnMapObject.Cult.player is NonHumanPlayer)
                    {
                        (ActingOnMapObject.Cult.player as NonHumanPlayer).lastTimeSkillUsed = UnityEngine.Time.timeSinceLevelLoad;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
