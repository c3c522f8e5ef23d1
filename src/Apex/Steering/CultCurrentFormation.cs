/*
 * Freezes a group's current layout as a formation. The constructor records each member's offset
 * from the group's model unit. GetFormationPosition returns the stored offset for a formation
 * index and ignores its count and unit arguments.
 */
using System.Runtime.CompilerServices;
using Apex.Steering.Components;
using Apex.Units;
using UnityEngine;

namespace Apex.Steering
{
    public class CultCurrentFormation : IFormation
    {
        private Vector3[] relativePositions;
        private float _formationSpacing = 1.5f;

        public CultCurrentFormation(float formationSpacing, TransientGroup<IUnitFacade> grouping)
        {
            _formationSpacing = formationSpacing;
            // There is one slot per member present at construction, so a formation index must be
            // below that member count.
            relativePositions = new Vector3[grouping.count];
            for (int i = 0; i < grouping.count; i++)
            {
                relativePositions[i] = grouping[i].position - grouping.modelUnit.position;
            }
        }

        public Vector3 GetFormationPosition(int count, int formationIndex, IUnitFacade unit)
        {
            return relativePositions[formationIndex];
        }
    }
}
