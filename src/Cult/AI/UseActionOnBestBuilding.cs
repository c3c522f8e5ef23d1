/*
 * Picks the best building of the computer player's cult with this action's scorers. It then uses
 * the configured action on that building, but only if the building's summed score beats
 * minimalScore.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class UseActionOnBestBuilding : ActionWithOptions<Building>
    {
        [ApexSerialization()]
        public int minimalScore = 0;

        [ApexSerialization(defaultValue = false)]
        [Apex.AI.FriendlyName("Action Type", "Action which needs to be performed.")]
        public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.StandStillAction;

        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
            var computerPlayer = nonHumanPlayerContext.ComputerPlayer;
            var bestBuilding = GetBest(nonHumanPlayerContext, computerPlayer.Cult.buildings);

            float buildingScore = 0f;

            if (bestBuilding != null)
            {
                // The scorers are summed again for the chosen building, so the threshold is tested
                // against the same total used to rank it.
                for (int i = 0; i < scorers.Count; ++i)
                {
                    buildingScore += scorers[i].Score(nonHumanPlayerContext, bestBuilding);
                }

                // The comparison is strict. Scores of 30 and 20 give 50, which passes the default
                // of 0 but fails a minimalScore of 50.
                if (buildingScore > minimalScore)
                {
                    ActivateActionWithTarget(computerPlayer, bestBuilding);
                }
            }
        }

        /// <summary>
        /// The target is selected first, then the action of the configured type is looked up among
        /// the target's own actions. If none matches, nothing is used.
        /// </summary>
        private void ActivateActionWithTarget(NonHumanPlayer nonHumanPlayer, OnMapObject target)
        {
            var player = nonHumanPlayer;
            player.TryToSelect(target);
            var action = target.MyActions.Find(x => x.actionType == actionType);

            if (action != null)
            {
                player.UseAction(action, target);
            }
        }
    }
}
