/*
 * Scores a candidate map grid cell as its value for the configured TypeInfo, Threat by default,
 * multiplied by _factor.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class MapGridCellInfoScorer : OptionScorerBase<MapGridCell>
    {
        [ApexSerialization] private MapGridCell.TypeInfo _typeInfo = MapGridCell.TypeInfo.Threat;

        [ApexSerialization] private float _factor = 1.0f;

        public override float Score(IAIContext context, MapGridCell mapGridCell)
        {
            return mapGridCell.GetTypeInfo(_typeInfo) * _factor;
        }
    }
}
