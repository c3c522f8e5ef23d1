/*
 * Contextual scorer that rates how close the context's AI squad is to the nearest enemy object of
 * a chosen kind. That kind is either a person type or a building type, depending on isBuilding.
 * PossibleOnMapObjects gathers the candidates from the local player's cult. Score then takes the
 * nearest candidate and maps its distance onto 0 to maxScore, so a candidate at the squad's
 * position gives maxScore and one at maxDistance or beyond gives 0. quadraticScorer switches from
 * a linear falloff to a circular one, which stays high longer before dropping.
 */
using System.Collections.Generic;
using System.Linq;
using Apex.AI.Components;
using UnityEngine;
using Apex.Serialization;


namespace Cult.AI
{
	public sealed class IsTargetSquadCloseToEnemyUnitOfTypeScorer : Apex.AI.ContextualScorerBase {
		
		[ApexSerialization]
		public bool isBuilding;

		[ApexSerialization(defaultValue = 0), Apex.AI.FriendlyName("Building Type", "Building type to look for."), Apex.AI.MemberDependency("isBuilding", true)]
		public BuildingTypeDescriptor.TypesOfBuildings buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;

		[ApexSerialization(defaultValue = 0), Apex.AI.MemberDependency("isBuilding", false), Apex.AI.FriendlyName("Person Type", "Person Type to look for.")]
		public EPersonType personType = EPersonType.Unknown;
		
		[ApexSerialization]
		public float maxScore = 100f;
		
		[ApexSerialization]
		public float maxDistance = 100f;
		
		[ApexSerialization]
		public bool quadraticScorer = false;
		
		public override float Score(Apex.AI.IAIContext context)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			AiSquad squad = x.AiSquad;
			
			// The local player is treated as the enemy whose units and buildings are searched.
			Player player = CGC.i.PlayersControler.localPlayer;
			
			var onMapObjects = PossibleOnMapObjects(player);
			if (onMapObjects.Count > 0)
			{
				OnMapObject nearest = onMapObjects.WithClosestPositionTo(squad.Position);
				float result = 0;
				if (quadraticScorer)
				{
					float maxDistanceSqr = maxDistance * maxDistance;
					// Example: maxDistance 100 and a nearest object 60 units away give sqrt(10000
					// − 3600) = 80, so the result is 0.8 × maxScore.
					float unclampedTmpResult = maxDistanceSqr - (squad.Position - nearest.Position).sqrMagnitude;
					if (unclampedTmpResult < 0)
					{
						return 0;
					}
					result = Mathf.Sqrt(unclampedTmpResult);
				}
				else
				{
					// Example: in this linear branch the same 60 units give 100 − 60 = 40, so the
					// result is 0.4 × maxScore. This branch measures from the squad's mass center
					// to the object's transform position.
					result = maxDistance - (squad.Squad.MassCenter - nearest.transform.position).magnitude;
				}

				// The clamp at 0 covers the linear branch, where objects beyond maxDistance make
				// the result negative.
				return Mathf.Max(0, (result / maxDistance) * maxScore);
			}
			return 0;
		}
		
		List<OnMapObject> PossibleOnMapObjects(Player enemyPlayer) {
			List<OnMapObject> possibleTargets = new List<OnMapObject>();
			if (!isBuilding) {
				foreach (var enemyUnit in enemyPlayer.Cult.belivers) {
					// A personType of None accepts every believer regardless of type.
					if (enemyUnit.PersonType == this.personType || this.personType == EPersonType.None) {
						possibleTargets.Add(enemyUnit);
					}
				}
			}
			else {
				foreach (var enemyBuilding in enemyPlayer.Cult.buildings) {
					if (enemyBuilding.BuildingType == buildingType) {
						possibleTargets.Add(enemyBuilding);
					}
				}
			}

			return possibleTargets;
		}
	}
}
