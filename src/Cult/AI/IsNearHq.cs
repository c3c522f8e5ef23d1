/*
 * Contextual scorer that returns score when the context position is within _maxDistance of the
 * computer player's HQ. The not flag inverts the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public class IsNearHq : ContextualScorerBase
	{
		[ApexSerialization]
		bool _not;
		
		[ApexSerialization]
		float _maxDistance;

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			Vector3 hqPosition = x.ComputerPlayer.Team.Hq.Position;
			Vector3 position = x.Position;
			float sqrDistance = (hqPosition - position).sqrMagnitude;
			// Squared values are compared to avoid a square root. With _maxDistance 20, a squared
			// distance under 400 counts as near.
			bool result = sqrDistance < _maxDistance * _maxDistance;
			if (_not)
			{
				result = !result;
			}

			return result ? this.score : 0;
		}
	}
}
