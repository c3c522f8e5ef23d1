/*
 * Runs this action's option scorers over every building whose cult differs from the computer
 * player's. The scores are collected into a pooled buffer that is handed back to the pool once
 * GetAllScores returns, so nothing here keeps them.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;
using Apex.Utilities;
using UnityEngine;

namespace Cult.AI
{
    public sealed class SetAllBuildingsThreatScores : ActionWithOptions<Building>
    {
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

            List<Building> otherCultBuildings = new List<Building>();
            foreach (Building building in CGC.i.PersonManager.Buildings)
            {
                if (building.Cult != nonHumanPlayerContext.ComputerPlayer.Cult)
                {
                    otherCultBuildings.Add(building);
                }
            }

            var scored = ListBufferPool.GetBuffer<ScoredOption<Building>>(otherCultBuildings.Count);
            GetAllScores(nonHumanPlayerContext, otherCultBuildings, scored);
            ListBufferPool.ReturnBuffer(scored);
        }
    }
}
