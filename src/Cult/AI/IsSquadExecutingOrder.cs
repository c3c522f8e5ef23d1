/*
 * Contextual scorer that checks the dominant order of the context's AI squad. It matches when the
 * order equals _orderType, or when _orderType is Any and the squad has any order other than None.
 * A match returns score, and _not inverts the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public class IsSquadExecutingOrder : ContextualScorerBase {
		[ApexSerialization]
		bool _not;
		
		[ApexSerialization]
		OrderType _orderType = OrderType.Any;

		public override float Score(IAIContext context)
		{
			AiSquadContext x = (AiSquadContext)context;
			var dominantOrder = x.AiSquad.DominantOrder;

			if (dominantOrder == _orderType)
			{
				return _not ? 0 : score;
			}

			if (dominantOrder != OrderType.None && _orderType == OrderType.Any)
			{
				return _not ? 0 : score;
			}

			return _not ? score : 0;
		}
	}
}
