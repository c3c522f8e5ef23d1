/*
 * Scores a building by whether it holds an action of typeOfAction that is ready to be used. It
 * returns score when it does and 0 when it doesn't, and not swaps the two results.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class BuildingCanDoAction : OptionScorerBase<Building>
    {
        [ApexSerialization] public ActionBase.PossibleActions typeOfAction;
        [ApexSerialization(defaultValue = false), FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")] 
        public bool not;
        [ApexSerialization] public float score = 10;
        
        public override float Score(IAIContext context, Building building)
        {
            
            // List.Find returns only the first action of the matching type, so if that one is not
            // ready, later actions of the same type are never checked.
            ActionBase a = building.MyActions.Find(x => x.actionType == typeOfAction);
            if (a != null && a.IsReadyToBeUsed)
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }
    }
}
