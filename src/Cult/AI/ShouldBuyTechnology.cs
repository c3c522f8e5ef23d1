/*
 * Scores a technology by its priority in the AI scenario's technology queue. When the technology
 * is absent from the queue, it returns 0, or a configured amount if `_differentScoreIfNotInQueue`
 * is set.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class ShouldBuyTechnology : IContextualScorer, ICanBeDisabled
    {
        [ApexSerialization()]
        private ActionBase.PossibleActions _technologyType;

        [ApexSerialization()]
        private bool _differentScoreIfNotInQueue;

        [MemberDependency("_differentScoreIfNotInQueue", true)]
        [ApexSerialization()]
        private int _differentScoreAmount = -1000;

        public bool isDisabled { get; set; }

        public float Score(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
            TechnologyQueue technologyQueue = nonHumanPlayerContext.ComputerPlayer.AiScenario.technologyQueue;
            if(technologyQueue.Contains(_technologyType))
            {
                // The queue's priority value becomes the score as it stands.
                return technologyQueue.PriorityOf(_technologyType);
            }
            else
            {
                return _differentScoreIfNotInQueue ? _differentScoreAmount : 0;
            }
        }
    }
}
