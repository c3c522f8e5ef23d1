/*
 * Keeps a person gathering at a ResourceBuilding. The building is the person's current target if
 * that target accepts gathering; otherwise it is the nearest acceptable object in activation range
 * from the active interaction's list. Each CustomUpdate re-attaches the person as a gatherer when
 * not gathering, or searches again when no building is held. If nothing is found, or the building
 * stops accepting the person, EndStrategy clears the order and restores the default interaction
 * and strategy. Leaving the strategy removes the person from the building's gatherers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
	public class GainResourcesStrategy : Strategy
	{
		public GainResourcesStrategy() : this(null)
		{
		}

		public GainResourcesStrategy(Person person) : base(person)
		{
			StrategyName = "GainResourcesStrategy";

			if (person != null)
				TryToAttachResourceBuilding();

		}

		private ResourceBuilding _resourceBuilding;

		public override PossibleStrategies StrategyType
		{
			get { return PossibleStrategies.GainResourcesStrategy; }
		}

		internal override bool IsGatheringResources
		{
			get { return _resourceBuilding != null; }
		}

		internal override bool IsAutoTargeting
		{
			get { return false; }
		}

		internal ResourceBuilding ResourceBuilding
		{
			get { return _resourceBuilding; }
		}

		private ResourceBuilding FindProperBuilding()
		{
			List<OnMapObject> interactionObjects = _person.ActiveInteraction.GetProperObjectsList();
			// Keeps objects whose squared distance is within the squared interaction activation
			// range and that accept this person for gathering.
			IEnumerable<OnMapObject> nearestObjects = interactionObjects.Where(IsProperBuilding());
			IOrderedEnumerable<OnMapObject> sortedObjectsArray = nearestObjects.OrderBy(GetSqrDistFromObject);
			// Sorted nearest first; an empty list gives null. The cast also gives null when the
			// nearest match is not a ResourceBuilding, even if a farther one is.
			ResourceBuilding resourceBuilding = sortedObjectsArray.FirstOrDefault() as ResourceBuilding;
			return resourceBuilding;
		}

		private Func<OnMapObject, bool> IsProperBuilding()
		{
			return building =>
				GetSqrDistFromObject(building) <= _person.pObj.SqrInteractionActivationRange(building)
				&& building.CanGatherResources(_person.pObj);
		}

		private float GetSqrDistFromObject(OnMapObject building)
		{
			return (building.transform.position - _person.pObj.transform.position).sqrMagnitude;
		}

		public override void CustomUpdate()
		{
			if (_resourceBuilding != null)
			{
				// Attaches only while the building does not yet count the person as gathering. A
				// successful TryToAttachGatherer makes the building the order target.
				if (!_resourceBuilding.IsObjectGathering(_person.pObj))
					TryToAttach();
			}
			else
			{
				TryToAttachResourceBuilding();
				if (_resourceBuilding == null)
					EndStrategy();
			}
		}

		private void TryToAttachResourceBuilding()
		{
			var possibleBuilding = _person.pObj.Target as ResourceBuilding;

			if (possibleBuilding != null && possibleBuilding.CanGatherResources(_person.pObj))
			{
				_resourceBuilding = possibleBuilding;
			}
			else
				_resourceBuilding = FindProperBuilding();

		}

		private void TryToAttach()
		{
			PersonObject personObject = _person.pObj;

			if (_resourceBuilding.CanGatherResources(personObject))
			{
				if (_resourceBuilding.TryToAttachGatherer(personObject))
				{
					_person.pObj.SetOrderTarget(_resourceBuilding);
				}
			}
			else EndStrategy();
		}

		private void EndStrategy()
		{
			// Clears the order interaction and target before asking for defaults.
			_person.OrderInteraction = null;
			_person.pObj.ResetTarget();
			_person.SetDefaultActiveInteractionAndStrategy();
		}

		internal override void OnStrategyChange()
		{
			if (_resourceBuilding != null)
			{
				_resourceBuilding.RemoveFromGatherers(_person.pObj);
			}
		}
		
		public override void Save(ES3File writer)
		{
			base.Save(writer);

			// Building references are written after the base data, and Load reads them in the same
			// order.
			SaveGameManager.Instance.SaveAllMapObjectReferencesData(writer, this);
		}
		
		public override void Load(ES3File reader)
		{
			base.Load(reader);

			SaveGameManager.Instance.LoadAllMapObjectReferencesData(reader, this);
	
		}
	}
}
