/*
 * Rewrites the strategy override of PersonObjectInitializer components found in the loaded scenes.
 * Each one whose overrideToStrategy equals lookForStrategy is switched to strategyToChangeFor.
 * When meleeUnitsOnly is set, this is limited to persons whose type descriptor lacks the Shoot
 * interaction. The descriptor collection has Add() called before the scan and Clear() after it,
 * and CanShoot reads that collection in between, so the scan must stay between those two calls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    [CreateAssetMenu(fileName = nameof(ChangePersonsStrategy) + GenericSceneOperation.AssetExtension,
                menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericSceneOperation) + "/" + nameof(ChangePersonsStrategy))]
    public class ChangePersonsStrategy : GenericSceneOperation
    {
        public Strategy.PossibleStrategies lookForStrategy;
        public Strategy.PossibleStrategies strategyToChangeFor;
        public bool meleeUnitsOnly;

        public PrefabsManager _prefabsManager;
        public override void SceneOperation()
        {
            _prefabsManager.onMapObjectDescriptors.personDescriptors.Add();

            var personsOnMap = FindObjectsOfType<PersonObjectInitializer>().ToList();
            int counter = 0;
            foreach (var person in personsOnMap)
            {
                if (person.overrideToStrategy == lookForStrategy)
                {
                    // With meleeUnitsOnly false the short-circuit skips CanShoot, so no descriptor
                    // lookup happens at all.
                    if (!meleeUnitsOnly || !CanShoot(person))
                    {
                        ChangeStrategy(person);
                        counter++;
                    }
                }
            }
            string sceneName = SceneManager.GetActiveScene().name;
            // The changes live only in the loaded scene objects until the scenes are saved.
            Debug.LogError($"Changed strategy for {counter} initializers on scene {sceneName}. Remember to save scenes");
            _prefabsManager.onMapObjectDescriptors.personDescriptors.Clear();
        }

        private bool CanShoot(PersonObjectInitializer initializer)
        {
            var type = initializer.personType;
            PersonTypeDescriptor descriptor = _prefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(type);
            // Expects FindByType to return a descriptor for every person type on the map, because
            // the result is used without a null check.
            return descriptor.WhatCanIDo.Any(interaction => interaction == Interaction.Interactions.Shoot);
        }

        private void ChangeStrategy(PersonObjectInitializer initializerToChange)
        {
            initializerToChange.overrideToStrategy = strategyToChangeFor;
        }
    }
}
