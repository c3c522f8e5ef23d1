/*
 * Holds the building type descriptors as serialized fields and indexes them by their type. Add
 * builds DescriptorsDictionary and then sets descriptorsReady. IsAnyUnlockingTechnology answers
 * from a set of action types that is computed lazily over ListOfDescriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
	[Serializable]
	public class BuildingDescriptors : Descriptors<BuildingTypeDescriptor.TypesOfBuildings, BuildingTypeDescriptor>
	{
		public BuildingTypeDescriptor CheckPoint;
		public BuildingTypeDescriptor HQ;
		public BuildingTypeDescriptor Mine;
		public BuildingTypeDescriptor UndergroundEntranceSpawner;
		public BuildingTypeDescriptor Temple;
		public BuildingTypeDescriptor Turret;
		public BuildingTypeDescriptor Arsenal;
		public BuildingTypeDescriptor Gym;
		public BuildingTypeDescriptor PenitentsFactory;
		public BuildingTypeDescriptor CollectableObject;
		public BuildingTypeDescriptor DestructableObject;
		public BuildingTypeDescriptor ThoughtControlSystem;
		public BuildingTypeDescriptor Gate;
		/// <summary>
		/// Set only at the end of Add, after the dictionary is in place, so an Add that throws
		/// leaves it false.
		/// </summary>
		internal bool descriptorsReady;
		private HashSet<ActionBase.PossibleActions> _actionsFromBuildings;
		
		public override void Add()
		{
			var descriptors = new List<BuildingTypeDescriptor>
            {
                Temple,
                Mine,
                HQ,
                CheckPoint,
                Turret,
                Arsenal,
                Gym,
                PenitentsFactory,
                CollectableObject,
                DestructableObject,
                ThoughtControlSystem,
                Gate,
                UndergroundEntranceSpawner
            };

			// ToDictionary throws ArgumentException if two listed descriptors share a type.
			DescriptorsDictionary = descriptors.ToDictionary(descriptor => descriptor.type, descriptor => descriptor);
			descriptorsReady = true;
		}
		
		public BuildingTypeDescriptor Find(Building building)
		{
			var type = building.BuildingType;
			return FindByType(type);
		}
		
		/// <summary>
		/// On the first call, tests every PossibleActions value against each descriptor's
		/// IsUnlockingTechnology and keeps the values any descriptor reports. Later calls only
		/// check membership. A null technology returns false.
		/// </summary>
		public bool IsAnyUnlockingTechnology(ActionBase.PossibleActions? technology)
		{
			if (_actionsFromBuildings == null)
			{
				_actionsFromBuildings = new HashSet<ActionBase.PossibleActions>();
				var actionTypes = (ActionBase.PossibleActions[])Enum.GetValues(typeof(ActionBase.PossibleActions));
				foreach (var actionType in actionTypes)
				{
					var isUnlockedByAnyBuilding = ListOfDescriptors.Any(d => d.IsUnlockingTechnology(actionType));
					if(isUnlockedByAnyBuilding)
						_actionsFromBuildings.Add(actionType);
				}
			}

			return technology.HasValue && _actionsFromBuildings.Contains(technology.Value);
		}
	}
}
