/*
 * Returns score once the seconds since the level started exceed _threshold and 0 before that, with
 * the two swapped when _not is set; exactly at the threshold counts as not longer.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsGameLongerThan : ContextualScorerBase
    {
        [ApexSerialization]
        private bool _not;
        
        [ApexSerialization]
        private double _threshold = 2f;
        
        public override float Score(IAIContext context)
        {
            bool returnVal = CGC.i.SecondsSinceLevelStarted > _threshold;

            if (_not)
            {
                returnVal = !returnVal;
            }
        
            return  returnVal ? score : 0;
        }
    }
}
