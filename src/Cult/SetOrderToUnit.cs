/*
 * Sets a person's AIOrder from either kind of context. With a ComputerPlayerContext, GetBest picks
 * one of the cult's believers using this action's scorers. With a PersonContext, the context's own
 * person gets the order. An order of Any, or any other context type, changes nothing.
 */
using UnityEngine;
using System.Linq;
using Apex.AI;
using Apex.Utilities;
using Apex.Serialization;

namespace Cult
{
    public sealed class SetOrderToUnit : ActionWithOptions<PersonObject>
    {
        [ApexSerialization]
        public global::Cult.AI.OrderType orderType;

        public override void Execute(IAIContext context)
        {
            //In case of any
            if (orderType == global::Cult.AI.OrderType.Any)
                return;

            if (context is global::Cult.AI.ComputerPlayerContext)
            {
                ComputerPlayer player = ((global::Cult.AI.ComputerPlayerContext)context).ComputerPlayer;
                // An empty believer list returns before GetBest is asked to choose.
                if (player.Cult.belivers.Count == 0)
                    return;
                var bestBeliver = GetBest(context, player.Cult.belivers);
                bestBeliver.AIOrder = orderType;
            }
            else if(context is global::Cult.AI.PersonContext)
            {
                global::Cult.AI.PersonContext personContext = (global::Cult.AI.PersonContext)context;
                personContext.personObject.AIOrder = orderType;
            }
        }
    }
}
