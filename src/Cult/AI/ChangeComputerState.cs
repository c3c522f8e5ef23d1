/*
 * An Apex AI action that holds a serialized target ComputerState; Execute casts the context to
 * NonHumanPlayerContext and reads its computer player.
 */
using UnityEngine;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class ChangeComputerState : Apex.AI.ActionBase
    {
        /// <summary>
        /// ApexSerialization lets Apex serialize this field as part of the action's configuration.
        /// </summary>
        [ApexSerialization]
        public ComputerPlayer.ComputerState newState;

        public ChangeComputerState()
        {}
        
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext ctx = (NonHumanPlayerContext)context;
            ComputerPlayer ai = ctx.ComputerPlayer;
        }        
    }
}
