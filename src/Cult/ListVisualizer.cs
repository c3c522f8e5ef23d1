/*
 * Builds the unit panels at start and keeps them in step with game events. Start creates one
 * TypeInfo and one portrait per EPersonType value, in Enum.GetValues order. It also creates a
 * story portrait for each type whose descriptor is flagged for the story panel. VisualizeSquads
 * reuses a pool of SquadInfo widgets by position for remembered squads with a selection. The other
 * methods find entries by type to count pending upgrades, drop people from a type's list, or
 * update and remove story portraits.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using System;

namespace Cult {
	public class ListVisualizer : MonoBehaviour {

		[FormerlySerializedAs("attachedPeoplePanel")]
		[SerializeField] internal Transform attachedPeoplePanel;
		[FormerlySerializedAs("specialPeoplePanel")]
		[SerializeField] internal Transform storyUnitsPanel;
		[FormerlySerializedAs("squadsPanel")]
		[SerializeField] Transform _squadsPanel;
		MinionInfo _minionPrefab;
		internal List<SquadInfo> squadList;
		internal TypeInfo[] typesList;
		internal MinionInfo[] allPossibleMinionsList;
		EPersonType[] _allPersonTypeDescriptors;
		internal List<MinionInfo> storyMinionsList = new List<MinionInfo>();
		void Awake () {
			CGC.i.ListVisualizer = this;
		}

		/// <summary>
		/// Order matters: the prefab must be loaded before any portrait is instantiated, and the
		/// descriptor array must be filled before the story portraits iterate it.
		/// </summary>
		void Start() {
			_minionPrefab = GameFlowController.i.PrefabsManager.UI.minionPrefab;
			squadList = new List<SquadInfo>();
			CreatePersonTypeDescriptorsList();
			CreateTypesList();
			CreateAllUnitPortraits();
			CreateAllStoryUnitPortraits();
		}

		/// <summary>
		/// Copies every EPersonType value into an array in Enum.GetValues order, which sorts by
		/// underlying value.
		/// </summary>
		void CreatePersonTypeDescriptorsList() {
			var TYPES_COUNT = Enum.GetValues(typeof(EPersonType)).Length;
			_allPersonTypeDescriptors = new EPersonType[TYPES_COUNT];
			for (int j = 0; j < TYPES_COUNT; j++) {
				EPersonType allButBasic = (EPersonType)Enum.GetValues(typeof(EPersonType)).GetValue(j);
				_allPersonTypeDescriptors[j] = allButBasic;
			}
		}

		/// <summary>
		/// Type entries are parented to the UI controller's types panel and start inactive.
		/// </summary>
		void CreateTypesList() {
			typesList = new TypeInfo[Enum.GetValues(typeof(EPersonType)).Length];
			for (int j = 0; j < typesList.Length; j++) {
				typesList[j] = Instantiate(GameFlowController.i.PrefabsManager.UI.typeInfo, CGC.i.uiController.typesPanel);
				typesList[j].type = (EPersonType)Enum.GetValues(typeof(EPersonType)).GetValue(j);
				typesList[j].Init();
				typesList[j].gameObject.SetActive(false);
			};
		}

		void CreateAllUnitPortraits() {
			allPossibleMinionsList = new MinionInfo[Enum.GetValues(typeof(EPersonType)).Length];
			for (int j = 0; j < allPossibleMinionsList.Length; j++) {
				EPersonType descriptor = (EPersonType)Enum.GetValues(typeof(EPersonType)).GetValue(j);
				allPossibleMinionsList[j] = Instantiate(_minionPrefab, attachedPeoplePanel) as MinionInfo;
				allPossibleMinionsList[j].Initialize(descriptor, false);
			}
		}

		/// <summary>
		/// Types with no descriptor, or with one not flagged for the story panel, get no story
		/// portrait.
		/// </summary>
		void CreateAllStoryUnitPortraits() {
			var personDescriptors = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors;
			for (int j = 0; j < _allPersonTypeDescriptors.Length; j++) {
				EPersonType descriptor = _allPersonTypeDescriptors[j];
				var personDescriptor = personDescriptors.FindByType(descriptor);
				if(personDescriptor != null && personDescriptor.shouldBeDisplayedOnStoryUnitsPanel) {
					MinionInfo minionInfo = Instantiate(_minionPrefab, storyUnitsPanel) as MinionInfo;
					minionInfo.Initialize(descriptor, true);
					storyMinionsList.Add(minionInfo);
				} 
			}
		}

		/// <summary>
		/// The nth selected remembered squad reuses squadList[n] or instantiates a widget when the
		/// pool is shorter. Example: three such squads with a pool of two reuse two widgets and add
		/// a third. A remembered squad with no selection has its widget destroyed and removed from
		/// the pool. Null and non-remembered squads are skipped.
		/// </summary>
		public void VisualizeSquads(List<Squad> objectList) {
			int squadListPosition = 0;
			bool shouldHideSquadsPanel = true;
			foreach (Squad squad in objectList) {
				if(squad != null && squad.isRemembered) {
					if (squad.IsAnySelected) {
						shouldHideSquadsPanel = false;
						SquadInfo squadInfo;
						if (squadListPosition >= squadList.Count) {
							squadInfo = Instantiate(GameFlowController.i.PrefabsManager.UI.squadPrefab, _squadsPanel);
							squadList.Add(squadInfo);
						} else {
							squadInfo = squadList[squadListPosition];
						}
						squadInfo.SetSquadInfo(squad);
						squadListPosition++;
					} else if (squad.squadInfo != null) {
						Destroy(squad.squadInfo.gameObject);
						if (squadList.Contains(squad.squadInfo)) {
							squadList.Remove(squad.squadInfo);
						}
					}
				}
			}
			// The panel is shown only if at least one remembered squad had a selection.
			_squadsPanel.gameObject.SetActive(!shouldHideSquadsPanel);
			// Trims pool entries past the last widget used in this call. Trimmed entries are dropped
			// from the list and destroyed.
			if (squadList.Count - squadListPosition > 0) {
				for (int i = squadListPosition; i < squadList.Count; i++) {
					Destroy(squadList[i].gameObject);
				}
				squadList.RemoveRange(squadListPosition, squadList.Count - squadListPosition);
			}
		}

		/// <summary>
		/// Linear search over the per-type portraits; returns the first match, or null.
		/// </summary>
		internal MinionInfo GetMinionInfoOfType(EPersonType type) {
			var allPossibleMinionsCount = allPossibleMinionsList.Count();
			for (int i = 0; i < allPossibleMinionsCount; i++) {
				if (allPossibleMinionsList[i].Type == type) {
					return allPossibleMinionsList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// beingUpgradedCount is a per-type counter raised here and lowered by
		/// RemoveFromBeingUpgraded, so the two calls are meant to pair.
		/// </summary>
		public void AddBeingUpgraded(EPersonType upgradeToType) {
			var itemIndex = typesList.IndexOf(typeInfo => typeInfo.type == upgradeToType);
			if (itemIndex < typesList.Length) {
				typesList[itemIndex].beingUpgradedCount++;
			}
		}

		public void RemoveFromBeingUpgraded(EPersonType upgradeToType) {
			var itemIndex = typesList.IndexOf(typeInfo => typeInfo.type == upgradeToType);
			if (itemIndex < typesList.Length) {
				typesList[itemIndex].beingUpgradedCount--;
			}
		}

		/// <summary>
		/// True while the counter for the type is above zero.
		/// </summary>
		public bool IsUpgradingManyUnitsOfThatType(EPersonType upgradeToType) {
			var itemIndex = typesList.IndexOf(typeInfo => typeInfo.type == upgradeToType);
			if (itemIndex < typesList.Length) {
				return typesList[itemIndex].beingUpgradedCount > 0;
			}
			return false;
		}

		public void RemovePersonFromTypeList(EPersonType type, PersonObject personObject) {
			var itemIndex = typesList.IndexOf(typeInfo => typeInfo.type == type);
			if (itemIndex < typesList.Length) {
				typesList[itemIndex].peopleList.Remove(personObject);
			}
		}

		/// <summary>
		/// Removes and destroys only the first story portrait of that type, and does nothing when
		/// there is none.
		/// </summary>
		internal void RemoveFromStoryUnitsList(EPersonType type) {
			if(storyMinionsList.Any(minion => minion.Type == type)) {
				var storyMinion = storyMinionsList.Find(minion => minion.Type == type);
				storyMinionsList.Remove(storyMinion);
				Destroy(storyMinion.gameObject);
			}
		}

		/// <summary>
		/// Hands the live person to the first story portrait of that type; nothing happens when
		/// none exists.
		/// </summary>
		internal void ActivateStoryPortrait(PersonObject personObject, EPersonType type) {
			if(storyMinionsList.Any(minion => minion.Type == type)) {
				var storyMinion = storyMinionsList.Find(minion => minion.Type == type);
				storyMinion.InitializeStoryPerson(personObject);
			}
		}
	}
}
