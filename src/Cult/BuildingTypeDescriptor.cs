/*
 * Describes one building type for serialization: its type, its hit points and a per-level array of
 * resource-building settings read through GetResourceBuildingDescriptor.
 */
using System;
using UnityEngine;
using Cult;

namespace Cult
{
[Serializable] public class BuildingTypeDescriptor : OnMapObjectDescriptor
	{		
		public TypesOfBuildings type;

		[SerializeField] private ResourceBuilding[] _resourceBuilding;
		[SerializeField] [Header("HP")] internal int hp;
		
		/// <summary>
		/// Unity stores enum fields by numeric value, so these values are fixed. Temple through
		/// CheckPoint are 0 to 4, and Turret restarts at 10 and continues to Gate at 18.
		/// </summary>
		[Serializable] public enum TypesOfBuildings
		{
			Temple,
			Mine,
			HQ,
			Unknown,
			CheckPoint,

			Turret = 10,
			UndergroundEntranceSpawner,
			Gym,
			PenitentsFactory,
			Arsenal,
			CollectableObject,
			DestructableObject,
			ThoughtControlSystem,
			Gate
		}

		[Serializable] public class ResourceBuilding
		{ 
			public int holoLocatorsCount;
			public int resourceCap;
			public ResourceBuildingModelInfo modelPrefab;
			[Header("Temple")] public int faithPerUnitOnRelease = 10;
			
			public void LoadData(int unitsCap, int resourcesCap, int faithRelease)
			{
				holoLocatorsCount = unitsCap;
				resourceCap = resourcesCap;
				faithPerUnitOnRelease = faithRelease;
			} 
		}

		internal bool Usable => !_resourceBuilding.IsNullOrEmpty();
		
		/// <summary>
		/// Indexes the array by the level's numeric value. A null array is filled with three
		/// defaults only for Mine and Temple. For any other type it stays null and indexing throws
		/// NullReferenceException, and a level outside the array throws IndexOutOfRangeException.
		/// </summary>
		public ResourceBuilding GetResourceBuildingDescriptor(OnMapObject.ELevel level)
		{
			if (_resourceBuilding == null)
			{
				if (type == TypesOfBuildings.Mine || type == TypesOfBuildings.Temple)
					_resourceBuilding = new[] {new ResourceBuilding(), new ResourceBuilding(), new ResourceBuilding()}; 
			}
			return _resourceBuilding[(int)level];
		}			
	}
}
