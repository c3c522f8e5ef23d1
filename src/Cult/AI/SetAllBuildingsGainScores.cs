/*
 * Runs this action's option scorers over every building the person manager knows. It then stores
 * each resulting score in that building's gainScore field.
 */
using Apex.AI;
using Apex.Serialization;
using Apex.Utilities;
using UnityEngine;

namespace Cult.AI
{
    public sealed class SetAllBuildingsGainScores : ActionWithOptions<Building>
    {
        public override void Execute(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var player = computerPlayerContext.ComputerPlayer;
            var cult = player.Cult;
            // The buffer comes from a shared pool, sized to the building count, and must be
            // returned after use.
            var scores = ListBufferPool.GetBuffer<ScoredOption<Building>>(CGC.i.PersonManager.Buildings.Count);

            GetAllScores(computerPlayerContext, CGC.i.PersonManager.Buildings, scores);

            foreach (var option in scores)
            {
                var building = option.option;
                building.gainScore = option.score;
            }

            ListBufferPool.ReturnBuffer(scores);
        }
    }
}
