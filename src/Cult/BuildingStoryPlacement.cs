using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// This gets you an OnMapObject with specified type (e.g. HQ, Mine) that is closest to you, and you can see
    /// if it is set to be destroyed.
    /// Use it in story and mapeditor only
    /// </summary>
    public class BuildingStoryPlacement : OnMapObject
    {
        public List<string> onWhichSceneToAppear;
        public BuildingTypeDescriptor.TypesOfBuildings lookForType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;
        internal OnMapObject onMapObject;

        /// <summary>
        /// False when nothing is bound or when the bound object is not a Building.
        /// </summary>
        public bool Destroyed
        {
            get
            {
                if (onMapObject is Building)
                {
                    return (onMapObject as Building).destroyed;
                }
                return false;
            }
        }

        /// <summary>
        /// Reports the neutral cult until the search has bound a building.
        /// </summary>
        public override Cult Cult
        {
            get
            {
                if (onMapObject != null)
                {
                    return onMapObject.Cult;
                }
                return global::Cult.Cult.NeutralCult();
            }
        }

        /// <summary>
        /// Reads onMapObject directly, so it needs a bound object; unlike Cult and IsDead it has no
        /// fallback.
        /// </summary>
        public override float Hp
        {
            get
            {
                return onMapObject.Hp;
            }
        }

        public override bool IsDead()
        {
            if (onMapObject != null)
            {
                return onMapObject.IsDead();
            }
            return false;
        }

        public override List<PersonObject> attachedPeople
        {
            get
            {
                return onMapObject.attachedPeople;
            }
        }

        internal void Destroy()
        {
            Destroy(onMapObject.gameObject);
        }

        IEnumerator Start()
        {
            // The scene check is made before the wait, but the object is hidden only after the
            // search, so the binding still happens in scenes where it does not appear.
            bool hideAfterSearch = !onWhichSceneToAppear.Contains(CGC.i.mapSettings.sceneName);
            while (!CGC.i.NetworkSceneLauncher.LevelInitialized)
            {
                yield return new WaitForSeconds(1f);
            }
            // Only buildings strictly closer than 1000 units can bind, and each hit shrinks the
            // limit to its own distance, so the nearest wins. For example, buildings at 30, then
            // 20, then 45 units end bound to the one at 20, because 45 squared is not below 20
            // squared.
            float closest = 1000;
            switch (lookForType)
            {
                case BuildingTypeDescriptor.TypesOfBuildings.Temple:
                    // Temples and Mines come from their own lists, so only the default branch
                    // filters by BuildingType and skips null or destroyed entries.
                    foreach (var building in CGC.i.PersonManager.Temples)
                    {
                        if (building != this)
                        {
                            if ((building.transform.position - transform.position).sqrMagnitude < closest * closest)
                            {
                                onMapObject = building;
                                closest = (building.transform.position - transform.position).magnitude;
                            }
                        }
                    }
                    break;
                case BuildingTypeDescriptor.TypesOfBuildings.Mine:
                    foreach (var building in CGC.i.PersonManager.Mines)
                    {
                        if (building != this)
                        {
                            if ((building.transform.position - transform.position).sqrMagnitude < closest * closest)
                            {
                                onMapObject = building;
                                closest = (building.transform.position - transform.position).magnitude;
                            }
                        }
                    }
                    break;
                default:
                    foreach (var building in CGC.i.PersonManager.Buildings)
                    {
                        if (building && building.BuildingType == lookForType && building != this)
                        {
                            if ((building.transform.position - transform.position).sqrMagnitude < closest * closest)
                            {
                                onMapObject = building;
                                closest = (building.transform.position - transform.position).magnitude;
                            }
                        }
                    }
                    break;
            }
            if (hideAfterSearch)
            {
                gameObject.SetActive(false);
            }
        }

        internal override void TryPassiveConvert(Cult newCult, int convertValue)
        {
            onMapObject.TryPassiveConvert(newCult, convertValue);
        }

        internal override bool TryConvert(Cult newCult, int convertValue, PersonObject converter)
        {
            return onMapObject.TryConvert(newCult, convertValue, converter);
        }

        internal override bool TryInstantConvert(Cult newCult)
        {
            return onMapObject.TryInstantConvert(newCult);
        }

        internal override void ForceInstantConvert(Cult newCult, bool changeStrategy = true, bool playEffects = false)
        {
            onMapObject.ForceInstantConvert(newCult, changeStrategy, playEffects);
        }

        public override void Earn(PersonObject pObj)
        {
        }

        public override void Pray(PersonObject pObj)
        {
        }

        public override void Die()
        {
            CGC.i.PersonManager.RemoveOnMapObjectFromListWhenDead(this);
        }

        protected override void AddToOnMapObjectsList()
        {
            CGC.i.PersonManager.AddNonPhysicalOnMapObject(this);
        }
    }
}
