/*
 * Scores a building by the value its CurrentThreat(true) returns. The value is passed through
 * unchanged, with no clamp or scaling applied here.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class BuildingThreatScorer : OptionScorerBase<Building>
    {
        [ApexSerialization(defaultValue = false)]
        public bool recalculate;

        [ApexSerialization, MemberDependency(nameof(recalculate), true)]
        public float influenceRange = 25f;

        [ApexSerialization(defaultValue = 1f), MemberDependency(nameof(recalculate), false)]
        public float factor = 1f;

        public override float Score(IAIContext context, Building building)
        {
            return building.CurrentThreat(true);
        }
    }
}
