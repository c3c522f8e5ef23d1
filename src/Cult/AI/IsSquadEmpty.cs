/*
 * Scores a squad by whether any of its members is selected.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsSquadEmpty : ContextualScorerBase
    {
        [ApexSerialization()]
        private bool _not;

        public override float Score(IAIContext context)
        {
            var aiSquadContext = (AiSquadContext)context;
            var squad = aiSquadContext.AiSquad.Squad;
            bool isEmpty = squad.IsAnySelected;
            if (_not)
            {
                isEmpty = !isEmpty;
            }

            // The second inversion means that, with `_not` false, `score` is returned only when no
            // member is selected. With `_not` true, `score` is returned only when some member is.
            isEmpty = !isEmpty;

            return isEmpty ? score : 0;
        }
    }
}
