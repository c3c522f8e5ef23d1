/*
 * Apex action that writes the configured orderType into the context person's AIOrder, leaving the
 * order unchanged when orderType is Any.
 */
using UnityEngine;
using System.Linq;
using Apex.AI;
using Apex.Utilities;
using Apex.Serialization;

namespace Cult
{
    public sealed class SetOrderToCurrentUnit : Apex.AI.ActionBase
    {
        [ApexSerialization]
        public global::Cult.AI.OrderType orderType;

        public override void Execute(IAIContext context)
        {
            //In case of any
            if (orderType == global::Cult.AI.OrderType.Any)
                return;
            // The Any check runs before this cast, so a context that is not a PersonContext does
            // not throw when the order is Any.
            global::Cult.AI.PersonContext personContext = (global::Cult.AI.PersonContext)context;
            personContext.personObject.AIOrder = orderType;
        }
    }
}
