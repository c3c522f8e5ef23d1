/*
 * Penalises a person type that already fills the squad being built: above the unit threshold, the
 * score is minus _negativeScorePerUnit for each unit of that type. Example: 6 units with threshold
 * 5 and 10 per unit give -60, while exactly 5 units give 0, as does having no squad under
 * construction.
 */
using Apex.Serialization;
using Cult.AI;

namespace Cult
{
    public class IsPersonTypeOverusedInMyArmy : Apex.AI.ContextualScorerBase
    {
        [ApexSerialization] private EPersonType _personType;
        
        [ApexSerialization] private int _unitsCountThreshold = 5;
        
        [ApexSerialization] private int _negativeScorePerUnit = 10;
    
        public override float Score(Apex.AI.IAIContext context)
        {
            var pContext = (NonHumanPlayerContext)context;
            var player = pContext.ComputerPlayer;
            var aiSquad = player.aiSquads.CurrentlyBuiltSquad;
            if (aiSquad == null)
            {
                return 0;
            }
            
            var unitsCountOfPersonType = aiSquad.Squad.HowManyUnitsOfTypeContains(_personType);
            if (unitsCountOfPersonType > _unitsCountThreshold)
            {
                return -1 * _negativeScorePerUnit * unitsCountOfPersonType;
            }
        
            return 0;
        }
    }
}
