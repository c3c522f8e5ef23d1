/*
 * Scores a map cell by whether MovementCommander reports its center as walkable. A walkable cell
 * gets _score and any other cell gets 0, with _not swapping the two.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public class IsCellOnNavmesh : OptionScorerBase<MapGridCell> {
		[ApexSerialization]
		private bool _not;

		[ApexSerialization]
		private float _score;

		public override float Score(IAIContext context, MapGridCell cell) {
			var result = MovementCommander.IsWalkable(cell.center);

			if (_not) {
				return result ? 0 : _score;
			}
			
			return result ? _score : 0;

		}
	}
}
