/*
 * Samples walkable grid cells around a person into PersonContext.sampledPositions, which
 * MoveToBestPosition later scores and chooses from. It also records where the scan ran, which
 * ShouldRescanApexPosition reads. The person's MaxSpeed sets both the scan radius and how sparsely
 * cells are kept.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;
using Apex.WorldGeometry;
using Apex.Units;

namespace Cult.AI
{
    public sealed class ApexPositionScan : Apex.AI.ActionBase
    {
        [ApexSerialization(defaultValue = 1.5f)]
        public float radiusMultiplier = 5f;

        [ApexSerialization()]
        public int ApexDivisionRate = 3;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            IUnitFacade unit = personContext.unit;
            // Cleared first, so a scan that finds no unit or grid leaves an empty list rather than
            // positions from an earlier scan.
            personContext.sampledPositions.Clear();
            Vector3 personPosition = personContext.personObject.transform.position;
            int octopErange = personContext.personObject.personStats.MaxSpeed;
            // The radius is at least 1. For example, a multiplier of 5 and MaxSpeed 6 give 30.
            float radius = Mathf.Max(1f, radiusMultiplier * octopErange);
            // MaxSpeed 6 with a rate of 3 gives 2, so only cells whose X and Z indices are both
            // even are kept. A rate of 0 or less keeps every cell.
            int divisionRate = ApexDivisionRate > 0 ? Mathf.Max(1, octopErange / ApexDivisionRate) : 1;
            IGrid grid = GridManager.instance.GetGrid(personPosition);
            if (unit != null && grid != null && octopErange >= 1)
            {
                System.Action<Cell> cellFunc = cell =>
                {
                    if ((cell.matrixPosX % divisionRate == 0
                         && cell.matrixPosZ % divisionRate == 0) &&
                        cell.IsWalkable(unit.attributes)
                    )
                    {
                        personContext.sampledPositions.Add(cell.position);
                    }
                };

                grid.Apply(personPosition, radius, cellFunc);
            }

            // Recorded even when nothing was sampled.
            personContext.lastApexScanPosition = personContext.personObject.transform.position;
        }
    }
}
