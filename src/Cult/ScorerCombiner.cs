/*
 * Combines two contextual scorers evaluated on the same context: MULTIPLY returns their product,
 * SUM returns their sum, and SUMORZEROIFONEZERO returns their sum unless either score is exactly
 * 0. Both scorers are evaluated in every mode.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult
{
    public sealed class ScorerCombiner : ContextualScorerBase
    {
        public enum combinerTypes {SUM, MULTIPLY, SUMORZEROIFONEZERO}
        
        [ApexSerialization]
        public ContextualScorerBase scorer1;
        
        [ApexSerialization]
        public ContextualScorerBase scorer2;
        
        [ApexSerialization]
        public combinerTypes combinerType;
        
        
    
        public override float Score(IAIContext context)
        {
            if (combinerType == combinerTypes.MULTIPLY)
            {
                return scorer1.Score(context) * scorer2.Score(context);
            }else if (combinerType == combinerTypes.SUM)
            {
                return (scorer1.Score(context) + scorer2.Score(context));
            }
            else
            {
                // For example, scores of 10 and 0 give 0, while 10 and 5 give 15; a negative score
                // does not count as zero.
                var score1 = scorer1.Score(context);
                var score2 = scorer2.Score(context);
                if (score1 == 0 || score2 == 0)
                {
                    return 0;
                }

                return score1 + score2;
            }
        }
    }
}
