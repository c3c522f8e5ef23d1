using System.Collections.Generic;
using System.Linq;

namespace Cult {
    [System.Serializable]
    public class PersonDescriptors : Descriptors<EPersonType, PersonTypeDescriptor> {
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
        private BuildingDescriptors BuildingDescriptors {
            // Fetched lazily on first use and cached afterwards, so the prefab manager must exist
            // by the first building lookup.
            get {
                if (this._buildingDescriptors == null) {
                    this._buildingDescriptors = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.buildingDescriptors;
                }
                return this._buildingDescriptors;
            }
        }
        /// <summary>
        /// Fields listed under the inspector headers but left out of this list are not indexed. The
        /// order here only decides which descriptor's stats are computed first.
        /// </summary>
        public override void Add() {
            System.Collections.Generic.List<PersonTypeDescriptor> list = new System.Collections.Generic.List<PersonTypeDescriptor>();
            list.Add(this.Prophet);
            list.Add(this.Priest);
            list.Add(this.Hacker);
            list.Add(this.Worshiper);
            list.Add(this.Preacher);
            list.Add(this.GodsWarrior);
            list.Add(this.DefenderOfFaith);
            list.Add(this.Penitent);
            list.Add(this.Martyr);
            list.Add(this.Purifier);
            list.Add(this.Confessor);
            list.Add(this.AscendedOne);
            list.Add(this.ModelCitizen);
            list.Add(this.WomanCitizen);
            list.Add(this.Security);
            list.Add(this.CorporationCEO);
            list.Add(this.VIP);
            list.Add(this.Heretic);
            list.Add(this.StoryHeretic);
            list.Add(this.Dealer);
            list.Add(this.StoryDealer);
            list.Add(this.PoliceGuard);
            list.Add(this.PoliceShooter);
            list.Add(this.PoliceDrone);
            list.Add(this.ScanningDrone);
            list.Add(this.PolicePatrolMan);
            list.Add(this.PoliceCar);
            list.Add(this.Eljon);
            list.Add(this.Falin);
            list.Add(this.Neo);
            list.Add(this.Shirin);
            list.Add(this.ElionAtStart);
            list.Add(this.FalinAtStart);
            list.Add(this.Cyberdog);
            list.Add(this.Turret);
            list.Add(this.WarMachine);
            list.Add(this.Icarus);
            list.Add(this.FalinArmless);
            list.Add(this.BlackClinicDoctor);
            list.Add(this.Philip);
            list.Add(this.FalinResurrected);
            list.Add(this.targetDummy);
            // Each descriptor's base stats are computed here, before the dictionary is built, so
            // any lookup through FindByType already sees prepared statistics. A null field in the
            // list fails here with a null reference.
            foreach (PersonTypeDescriptor descriptor in list) {
                descriptor.personsStatistics.CalculateBaseValues(false);
            }
            // ToDictionary throws if two descriptors share the same type, so every listed
            // descriptor needs a distinct type value. A field left out of the list above cannot be
            // found by type.
            this.DescriptorsDictionary = list.ToDictionary<PersonTypeDescriptor, EPersonType, PersonTypeDescriptor>(descriptor => descriptor.type, descriptor => descriptor);
            // Set only after both the stats pass and the dictionary build finish, so a failure
            // partway through leaves this false.
            this.DescriptorsReady = true;
        }
        public System.Collections.Generic.List<Interaction.Interactions> interactionsList(OnMapObject obj, OnMapObjectDescriptor.InteractionListType listType) {
            OnMapObjectDescriptor ElemOnMapObj = null;
            Building building = obj as Building;
            // Buildings are checked first and resolved through the building descriptors. Other
            // persons are resolved through this collection, and any other object type yields null.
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
                        // With this dogma unlocked, Pray is appended to a new list rather than to
                        // the descriptor's own list. That way the shared descriptor data never
                        // grows on repeated calls.
                        if (obj.Cult.player.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.GlobalMonumentFaithRegenPassive)) {
                            List<Interaction.Interactions> temp3 = new List<Interaction.Interactions>();
                            temp3.AddRange(ElemOnMapObj.WhatCanIDo);
                            temp3.Add(Interaction.Interactions.Pray);
                            return temp3;
                        }
                        // Without the dogma, the descriptor's own list is returned directly. A
                        // caller that changes it changes the descriptor for every unit of that
                        // type.
                        return ElemOnMapObj.WhatCanIDo;
                    case OnMapObjectDescriptor.InteractionListType.WhatEnemyCanDoToMe:
                        return ElemOnMapObj.WhatEnenmyCanDoToMe;
                    case OnMapObjectDescriptor.InteractionListType.WhatCanBeDoneToMeIfImNeutral:
                        return ElemOnMapObj.WhatCanBeDoneToMeIfImNeutral;
                    case OnMapObjectDescriptor.InteractionListType.WhatAllyCanDoToMe:
                        return ElemOnMapObj.WhatAllyCanDoToMe;
                    default:
                        // Reached only for a list type with no case above. The method then falls
                        // through and returns null.
                        UnityEngine.Debug.LogError("Probujesz dostac liste interakcji ktorej nie ma");
                        break;
                }
            }
            // Null means the object is neither a building nor a person, has no descriptor, or the
            // list type was unknown. Callers must handle null.
            return null;
        }
        public PersonTypeDescriptor Find(PersonObject ob) {
            EPersonType personType = ob.PersonType;
            return this.FindByType(personType);
        }
        /// <summary>
        /// Null when no action unlocks the given unit type; the answer comes from the action
        /// descriptors, not from this collection.
        /// </summary>
        public ActionBase.PossibleActions? GetUpgradingAction(EPersonType personType) {
            ActionDescriptors actionDescriptors = GameFlowController.i.PrefabsManager.actionDescriptors;
            return actionDescriptors.ActionUnlockingUnit(personType);
        }
        /// <summary>
        /// FindByType is dereferenced without a check, so the type must have a descriptor
        /// registered in Add.
        /// </summary>
        public bool IsUnitFitForSpecialization(EPersonType personType, global::Cult.AI.ESquadSpecialization squadSpecialization) {
            PersonTypeDescriptor person = this.FindByType(personType);
            return person.fitForSpecializations.Contains(squadSpecialization);
        }
    }
}
