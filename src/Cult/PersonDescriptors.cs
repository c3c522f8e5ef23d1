/*
 * Holds one inspector-assigned PersonTypeDescriptor per kind of unit and builds a lookup keyed by
 * each descriptor's own type. Add must run before any lookup: it prepares every descriptor's base
 * statistics, fills the inherited DescriptorsDictionary, and only then raises DescriptorsReady.
 * The query methods go through FindByType to turn a map object, a person type or a squad
 * specialization into interaction lists, unlock actions or fitness checks. Buildings are resolved
 * through the separate building descriptor set, which is fetched lazily from the global prefabs
 * manager.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cult {
    [System.Serializable]
    public class PersonDescriptors : Descriptors<EPersonType, PersonTypeDescriptor> {
        /// <summary>
        /// Becomes true only at the end of Add, after the statistics pass and the dictionary are
        /// both done, so code that checks it never sees a half-built lookup.
        /// </summary>
        internal bool DescriptorsReady;
        [UnityEngine.HeaderAttribute("Cult Units")]
        public PersonTypeDescriptor Prophet;
        [UnityEngine.SpaceAttribute(5)]
        public PersonTypeDescriptor Hacker;
        public PersonTypeDescriptor ScanningDrone;
        public PersonTypeDescriptor Turret;
        public PersonTypeDescriptor Worshiper;
        public PersonTypeDescriptor Preacher;
        public PersonTypeDescriptor GodsWarrior;
        public PersonTypeDescriptor Purifier;
        public PersonTypeDescriptor DefenderOfFaith;
        public PersonTypeDescriptor Penitent;
        public PersonTypeDescriptor Martyr;
        public PersonTypeDescriptor Confessor;
        public PersonTypeDescriptor AscendedOne;
        [UnityEngine.HeaderAttribute("Neutrals")]
        public PersonTypeDescriptor Heretic;
        public PersonTypeDescriptor Dealer;
        [UnityEngine.SpaceAttribute(5)]
        public PersonTypeDescriptor ModelCitizen;
        public PersonTypeDescriptor WomanCitizen;
        [UnityEngine.HeaderAttribute("Corporation Units")]
        public PersonTypeDescriptor CorporationCEO;
        [UnityEngine.SpaceAttribute(5)]
        public PersonTypeDescriptor PoliceGuard;
        public PersonTypeDescriptor PoliceShooter;
        public PersonTypeDescriptor PoliceDrone;
        public PersonTypeDescriptor WarMachine;
        public PersonTypeDescriptor PoliceCar;
        public PersonTypeDescriptor Cyberdog;
        [UnityEngine.HeaderAttribute("Story Hero")]
        public PersonTypeDescriptor Falin;
        public PersonTypeDescriptor Shirin;
        public PersonTypeDescriptor Neo;
        [UnityEngine.HeaderAttribute("Story Characters")]
        public PersonTypeDescriptor ElionAtStart;
        public PersonTypeDescriptor Eljon;
        public PersonTypeDescriptor FalinAtStart;
        public PersonTypeDescriptor FalinArmless;
        public PersonTypeDescriptor FalinResurrected;
        public PersonTypeDescriptor Philip;
        public PersonTypeDescriptor Icarus;
        public PersonTypeDescriptor StoryHeretic;
        public PersonTypeDescriptor StoryDealer;
        public PersonTypeDescriptor BlackClinicDoctor;
        [UnityEngine.HeaderAttribute("Not Used In Game")]
        public PersonTypeDescriptor VIP;
        public PersonTypeDescriptor Priest;
        public PersonTypeDescriptor Security;
        public PersonTypeDescriptor PolicePatrolMan;
        [UnityEngine.HeaderAttribute("Debug units")]
        public PersonTypeDescriptor targetDummy;
        private BuildingDescriptors _buildingDescriptors;
        /// <summary>
        /// Fetched from the GameFlowController singleton on first use and cached after that, so the
        /// prefabs manager must exist by the first building lookup. A null result is not cached,
        /// and the fetch is tried again on the next access.
        /// </summary>
        private BuildingDescriptors BuildingDescriptors {
            get {
                if (this._buildingDescriptors == null) {
                    this._buildingDescriptors = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.buildingDescriptors;
                }
                return this._buildingDescriptors;
            }
        }
        /// <summary>
        /// Gathers every serialized descriptor field into one list, including the "Not Used In
        /// Game" and debug entries. Each field must be assigned in the inspector, because the
        /// statistics pass dereferences every entry.
        /// </summary>
        public override void Add() {
            System.Collections.Generic.List<PersonTypeDescriptor> allDescriptors = new System.Collections.Generic.List<PersonTypeDescriptor>();
            allDescriptors.Add(this.Prophet);
            allDescriptors.Add(this.Priest);
            allDescriptors.Add(this.Hacker);
            allDescriptors.Add(this.Worshiper);
            allDescriptors.Add(this.Preacher);
            allDescriptors.Add(this.GodsWarrior);
            allDescriptors.Add(this.DefenderOfFaith);
            allDescriptors.Add(this.Penitent);
            allDescriptors.Add(this.Martyr);
            allDescriptors.Add(this.Purifier);
            allDescriptors.Add(this.Confessor);
            allDescriptors.Add(this.AscendedOne);
            allDescriptors.Add(this.ModelCitizen);
            allDescriptors.Add(this.WomanCitizen);
            allDescriptors.Add(this.Security);
            allDescriptors.Add(this.CorporationCEO);
            allDescriptors.Add(this.VIP);
            allDescriptors.Add(this.Heretic);
            allDescriptors.Add(this.StoryHeretic);
            allDescriptors.Add(this.Dealer);
            allDescriptors.Add(this.StoryDealer);
            allDescriptors.Add(this.PoliceGuard);
            allDescriptors.Add(this.PoliceShooter);
            allDescriptors.Add(this.PoliceDrone);
            allDescriptors.Add(this.ScanningDrone);
            allDescriptors.Add(this.PolicePatrolMan);
            allDescriptors.Add(this.PoliceCar);
            allDescriptors.Add(this.Eljon);
            allDescriptors.Add(this.Falin);
            allDescriptors.Add(this.Neo);
            allDescriptors.Add(this.Shirin);
            allDescriptors.Add(this.ElionAtStart);
            allDescriptors.Add(this.FalinAtStart);
            allDescriptors.Add(this.Cyberdog);
            allDescriptors.Add(this.Turret);
            allDescriptors.Add(this.WarMachine);
            allDescriptors.Add(this.Icarus);
            allDescriptors.Add(this.FalinArmless);
            allDescriptors.Add(this.BlackClinicDoctor);
            allDescriptors.Add(this.Philip);
            allDescriptors.Add(this.FalinResurrected);
            allDescriptors.Add(this.targetDummy);
            // Base statistics are calculated before the dictionary is built, so any descriptor
            // found by lookup already has its values prepared.
            foreach (PersonTypeDescriptor descriptor in allDescriptors) {
                descriptor.personsStatistics.CalculateBaseValues(false);
            }
            // The key comes from each descriptor's own type field, not from the field it was
            // assigned to. ToDictionary throws if two descriptors share a type, and it would do so
            // before DescriptorsReady is set.
            this.DescriptorsDictionary = allDescriptors.ToDictionary<PersonTypeDescriptor, EPersonType, PersonTypeDescriptor>(descriptor => descriptor.type, descriptor => descriptor);
            this.DescriptorsReady = true;
        }
        /// <summary>
        /// Picks the descriptor for the object and returns one of its interaction lists. Buildings
        /// are matched first, then persons, and any other kind of map object yields null. Null is
        /// also returned when no descriptor is found or the list type is not handled.
        /// </summary>
        public System.Collections.Generic.List<Interaction.Interactions> interactionsList(OnMapObject obj, OnMapObjectDescriptor.InteractionListType listType) {
            OnMapObjectDescriptor ElemOnMapObj = null;
            Building building = obj as Building;
            if (null != building) {
                BuildingTypeDescriptor.TypesOfBuildings buildingType = building.BuildingType;
                ElemOnMapObj = this.BuildingDescriptors.FindByType(buildingType);
            } else {
                if (obj is PersonObject) {
                    PersonObject personObject = (PersonObject)obj;
                    EPersonType personType = personObject.PersonType;
                    ElemOnMapObj = this.FindByType(personType);
                }
            }
            if (null != ElemOnMapObj) {
                switch (listType) {
                    case OnMapObjectDescriptor.InteractionListType.WhatCanIDo:
                        // When the owning player's dogma is unlocked, Pray is added to a fresh
                        // copy, so the descriptor's own list stays unchanged. For example, a
                        // three-entry list comes back as four entries ending in Pray. This branch
                        // reads obj.Cult.player, so the object needs an owning cult here.
                        if (obj.Cult.player.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.GlobalMonumentFaithRegenPassive)) {
                            List<Interaction.Interactions> temp3 = new List<Interaction.Interactions>();
                            temp3.AddRange(ElemOnMapObj.WhatCanIDo);
                            temp3.Add(Interaction.Interactions.Pray);
                            return temp3;
                        }
                        return ElemOnMapObj.WhatCanIDo;
                    case OnMapObjectDescriptor.InteractionListType.WhatEnemyCanDoToMe:
                        return ElemOnMapObj.WhatEnenmyCanDoToMe;
                    case OnMapObjectDescriptor.InteractionListType.WhatCanBeDoneToMeIfImNeutral:
                        return ElemOnMapObj.WhatCanBeDoneToMeIfImNeutral;
                    case OnMapObjectDescriptor.InteractionListType.WhatAllyCanDoToMe:
                        return ElemOnMapObj.WhatAllyCanDoToMe;
                    default:
                        // Logs an error, then breaks out of the switch and falls through to the
                        // final null return.
                        UnityEngine.Debug.LogError("Probujesz dostac liste interakcji ktorej nie ma");
                        break;
                }
            }
            return null;
        }
        /// <summary>
        /// Lookup by the object's current PersonType, so a person whose type changes maps to a
        /// different descriptor.
        /// </summary>
        public PersonTypeDescriptor Find(PersonObject ob) {
            EPersonType personType = ob.PersonType;
            return this.FindByType(personType);
        }
        /// <summary>
        /// The answer comes from the action descriptors, not from this set. The nullable result
        /// allows for a type that no action unlocks.
        /// </summary>
        public ActionBase.PossibleActions? GetUpgradingAction(EPersonType personType) {
            ActionDescriptors actionDescriptors = GameFlowController.i.PrefabsManager.actionDescriptors;
            return actionDescriptors.ActionUnlockingUnit(personType);
        }
        /// <summary>
        /// Returns true only when the descriptor for this type lists the given specialization among
        /// those it is fit for.
        /// </summary>
        public bool IsUnitFitForSpecialization(EPersonType personType, global::Cult.AI.ESquadSpecialization squadSpecialization) {
            PersonTypeDescriptor person = this.FindByType(personType);
            return person.fitForSpecializations.Contains(squadSpecialization);
        }
    }
}
