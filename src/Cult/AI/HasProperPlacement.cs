/*
 * Scores whether a free spot exists at a fixed distance from the person, and as a side effect
 * stores the first one found in skillsData.placementTarget. Score caches the context in a field
 * that the helpers read, so it must be set before TryPickPlace runs. Candidates are tried along
 * +x, -x, +z and -z in that order, and the first one that passes wins.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public class HasProperPlacement : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		[ApexSerialization]
		private float radiusOfPlacementRange;

		private PersonContext _personContext;
		/// <summary>
		/// Squared distance, so any known object closer than 4 units to a candidate rejects it.
		/// </summary>
		private const float SQR_RADIUS_OF_PLACEMENT = 16;

		private List<Vector3> _directionVectors = new List<Vector3>()
		{
			new Vector3(1, 0, 0),
			new Vector3(-1, 0, 0),
			new Vector3(0, 0, 1),
			new Vector3(0, 0, -1),
		};

		public HasProperPlacement()
		{
		}

		private bool IsPlaceCorrect(Vector3 place)
		{
			var personObject = _personContext.personObject;

			List<OnMapObject> everything = personObject.SpatialAwareness.Everything;
			foreach (var onMapObject in everything)
			{
				if (onMapObject != null)
				{
					float distance = (place - onMapObject.transform.position).sqrMagnitude;
					if (SQR_RADIUS_OF_PLACEMENT > distance)
					{
						return false;
					}
				}
			}

			// A spot clear of objects still fails if it is not walkable.
			return MovementCommander.IsWalkable(place);
		}

		/// <summary>
		/// Tries to pick placement position
		/// </summary>
		private bool TryPickPlace()
		{
			foreach (var direction in _directionVectors)
			{
				Vector3 position = (direction * radiusOfPlacementRange) + _personContext.Position;
				if (IsPlaceCorrect(position))
				{
					_personContext.skillsData.placementTarget = position;
					return true;
				}
			}

			return false;
		}

		public override float Score(IAIContext context)
		{
			_personContext = (PersonContext)context;
			if(TryPickPlace())
			{
				return _not ? 0 : base.score;
			}

			return _not ? base.score: 0;
		}
	}
}
