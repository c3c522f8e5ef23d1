/*
 * Scores a person type by whether the squad the computer player is currently building is short of
 * that type. With no squad under construction there is no shortage, and _not swaps score and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsPersonTypeFitForCurrentSpecialization : ContextualScorerBase
    {
        [ApexSerialization] private EPersonType _personType;
    
        [ApexSerialization(defaultValue = false)] private bool _not;
    
        public override float Score(IAIContext context)
        {
            var pContext = (NonHumanPlayerContext)context;
            var aiSquad = pContext.ComputerPlayer.aiSquads.CurrentlyBuiltSquad;
            
            if (aiSquad != null && aiSquad.HasShortageOfThisType(_personType))
            {
                return _not ? 0f : score;
            }
        
            return _not ? score : 0f;
        }
    }
}
