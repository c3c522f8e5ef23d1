/*
 * Scores whether the person can fire a gods ray through enough enemy threat, and records the best
 * aim point in skillsData.godsRayTarget for UseGodsRay to read. Score rebuilds the ValidatedUnits
 * set. It then accepts each fighting enemy observation that is within range and not angularly
 * close to an earlier accepted unit, and casts a sphere toward it. The threats of the enemy
 * persons hit are summed per direction. The direction with the largest sum wins if that sum
 * exceeds the threat threshold. The descriptor and the persons layer mask are read once and
 * cached.
 */
using System.Collections.Generic;
using System.Linq;
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	/// <summary>
	/// Units accepted during one Score call, used to thin out candidate directions so nearly
	/// parallel rays are not cast twice.
	/// </summary>
	internal class ValidatedUnits
	{
		private List<PersonObject> _units;

		internal ValidatedUnits()
		{
			_units = new List<PersonObject>();
		}

		internal void AddUnit(PersonObject personObject)
		{
			_units.Add(personObject);
		}

		/// <summary>
		/// Works in the XZ plane from originPosition. Vector2.Angle gives an unsigned angle in
		/// degrees, so with a threshold of 20, a unit 15 degrees off either side of any accepted
		/// unit makes this true. An empty list gives false.
		/// </summary>
		internal bool IsAngleToOtherUnitsUnderThreshold(Vector3 originPosition, Vector3 unitPosition, float threshold)
		{
			Vector2 flatVectorToUnit = new Vector2(unitPosition.x - originPosition.x, unitPosition.z - originPosition.z);

			return _units.Any(unit =>
			{
				var flatVectorDifference = new Vector2(unit.Position.x - originPosition.x, unit.Position.z - originPosition.z);
				return Vector2.Angle(flatVectorToUnit, flatVectorDifference) < threshold;
			});
		}
	}

	public class HasTargetForGodsRay : ContextualScorerBase
	{
		[FriendlyName("Range", "Range in which enemy is considered around the pObj")]
		[ApexSerialization]
		private float _range = 30;

		[ApexSerialization]
		private int _threatThreshold = 30;

		[ApexSerialization]
		private float _minimalAngleBetweenUnits = 20;

		[ApexSerialization]
		private bool _not;

		private PersonContext _personContext;
		private LayerMask? _personsLayerMask;
		private GodsRayDescriptor _godsRayDescriptor;
		private ValidatedUnits _validatedUnits; // Units which already do pass all checks. NOTE: Has to be cleared before each validation.

		#region Properties

		private GodsRayDescriptor GodsRayDescriptor
		{
			get
			{
				if (_godsRayDescriptor == null)
				{
					_godsRayDescriptor = GameFlowController.i.PrefabsManager.actionDescriptors.GodsRayAction;
				}

				return _godsRayDescriptor;
			}
		}

		private LayerMask PersonsLayerMask
		{
			get
			{
				if (_personsLayerMask == null)
				{
					_personsLayerMask = GameFlowController.i.GameMechanicsParameters.layers.persons;
				}

				return _personsLayerMask ?? new LayerMask();
			}
		}

		#endregion Properties

		public HasTargetForGodsRay()
		{
		}

		public override float Score(IAIContext context)
		{
			_personContext = (PersonContext)context;
			// A fresh set is made for each evaluation, since the field would otherwise keep units
			// from the previous call.
			_validatedUnits = new ValidatedUnits();

			return HasMinimalThreatAround();
		}

		#region *** Methods ***

		/// <summary>
		/// Returns if threat sum of one of enemies is above the given threshold
		/// </summary>
		private float HasMinimalThreatAround()
		{
			var maximalThreat = CalculateMaximalThreatCastPosition();
			if (maximalThreat.Key > _threatThreshold)
			{
				_personContext.skillsData.godsRayTarget = maximalThreat.Value;

				return _not ? 0 : score;
			}

			return _not ? score : 0;
		}

		/// <summary>
		/// Returns position of cast ray endpoint with maximal threat
		/// </summary>
		/// <param name="key">threat sum in direction of given ray</param>
		private KeyValuePair<float, Vector3> CalculateMaximalThreatCastPosition()
		{
			List<OnMapObjectObservation> observations = _personContext.ComputerPlayer.FightingEnemyUnitObservations;
			var position = _personContext.personObject.Position;
			// Starting at 0 means only strictly positive threat sums can become the maximum. With
			// no valid target the key stays 0 and fails the threshold test for any non-negative
			// threshold.
			var maximalThreat = new KeyValuePair<float, Vector3>(0, Vector3.zero);
			foreach (OnMapObjectObservation observation in observations)
			{
				if (ValidateUnit(position, observation.Position))
				{
					var observationPersonObject = observation.PersonObject;
					_validatedUnits.AddUnit(observationPersonObject);

					var castRay = new Ray(position, observationPersonObject.Position - position);
					var threatSum = ThreatSumInDirection(castRay);
					if (threatSum > maximalThreat.Key)
					{
						maximalThreat = new KeyValuePair<float, Vector3>(threatSum, observationPersonObject.Position);
					}
				}
			}

			return maximalThreat;
		}

		private bool ValidateUnit(Vector3 myPosition, Vector3 observationPosition)
		{
			// The squared comparison avoids a square root; with _range 30, enemies up to 30 units
			// away pass, inclusive.
			var rangeCondition = (myPosition - observationPosition).sqrMagnitude <= _range * _range;
			var sumOfThreatsCondition = !_validatedUnits.IsAngleToOtherUnitsUnderThreshold(myPosition, observationPosition, _minimalAngleBetweenUnits);

			return rangeCondition && sumOfThreatsCondition;
		}

		/// <summary>
		/// Returns sum of threat in ray`s direction
		/// </summary>
		/// <returns>Threat level from units in direction of given ray</returns>
		private float ThreatSumInDirection(Ray ray)
		{
			var hitData = Physics.SphereCastAll(ray, GodsRayDescriptor.raySize, GodsRayDescriptor.rayDistance, PersonsLayerMask);
			var hitUnits = hitData.Select(hit => hit.collider.GetComponent<PersonObject>()).ToList();
			Cult myCult = _personContext.Cult;
			// Hits on neutral persons and on the caster's own cult are discarded, so only enemies
			// add threat.
			hitUnits.RemoveAll(unit => unit.Cult.IsNeutral || unit.Cult == myCult);

			return hitUnits.Sum(hitUnit => hitUnit.CurrentThreat(includeStaticUnits: true));
		}

		#endregion Methods
	}
}
