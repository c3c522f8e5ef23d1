/*
 * Apex action that invokes the serialized AI rule on the computer player in the context.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class RuleEventInvocation : Apex.AI.ActionBase
    {
        [ApexSerialization]
        private EAIRule _rule;

        public RuleEventInvocation()
        {
        }

        public override void Execute(IAIContext context)
        {
            var aiContext = (NonHumanPlayerContext) context;
            var computerPlayer = aiContext.ComputerPlayer;
            computerPlayer.InvokeRule(_rule);
        }
    }
}
