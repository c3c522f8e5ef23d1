/*
 * Apex action that passes the configured order to the members of the context's AI squad through
 * SetOrderToMembers, and does nothing when the order is Any.
 */
using UnityEngine;
using System.Linq;
using Apex.AI;
using Apex.Utilities;
using Apex.Serialization;

namespace Cult
{
    public sealed class SetOrderToSquad : Apex.AI.ActionBase
    {
        [ApexSerialization]
        private global::Cult.AI.OrderType _orderType;

        public override void Execute(IAIContext context)
        {
            global::Cult.AI.AiSquadContext aiSquadContext = (global::Cult.AI.AiSquadContext)context;
            global::Cult.AI.AiSquad soloSquad = aiSquadContext.AiSquad;
            // Here the cast and squad lookup happen before the Any check, so the context must be
            // an AiSquadContext even when the order is Any.
            if (_orderType == global::Cult.AI.OrderType.Any)
                return;
            soloSquad.SetOrderToMembers(_orderType);
        }
    }
}
