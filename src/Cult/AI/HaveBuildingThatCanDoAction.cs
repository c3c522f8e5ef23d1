/*
 * Scores a non-human player by whether any of its cult's buildings holds an action of typeOfAction
 * that is ready to be used. It returns score at the first such building and 0 if there is none,
 * reversed when not is set. Only the first matching action per building is checked, since
 * List.Find stops there.
 */
using Apex.AI;
using Apex.Serialization;
namespace Cult.AI
{
    public class HaveBuildingThatCanDoAction : ContextualScorerBase
    {
        [ApexSerialization] public ActionBase.PossibleActions typeOfAction;
        [ApexSerialization(defaultValue = false), FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")] 
        public bool not;

        public override float Score(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;
            ComputerPlayer cPlayer = nonHumanPlayerContext.ComputerPlayer;

            var blds =  cPlayer.Cult.buildings;
            
            for (int i = 0; i < blds.Count ; i++)
            {
                ActionBase a = blds[i].MyActions.Find(x => x.actionType == typeOfAction);
                if (a != null && a.IsReadyToBeUsed)
                {
                    return not ? 0 : score;
                }
            }

            return not ? score : 0;
        }
    }
}
