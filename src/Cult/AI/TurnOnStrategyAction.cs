/*
 * Replaces the person's ActiveStrategy with a new strategy built by Strategy.StrategyFactory for
 * the configured type. By default, this is a move-to-position strategy.
 */
using Apex.AI;
using Cult;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class TurnOnStrategyAction : Apex.AI.ActionBase
    {
        [ApexSerialization(defaultValue = false)]
        [Apex.AI.FriendlyName("Action Type", "Action which needs to be performed.")]
        public Strategy.PossibleStrategies strategy = Strategy.PossibleStrategies.MoveToPositionStrategy;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            // A fresh instance is created on each execution, so any state held by the previous
            // active strategy is discarded.
            personContext.personObject.person.ActiveStrategy = Strategy.StrategyFactory(
                strategy,
                personContext.personObject.person);
        }
    }
}
