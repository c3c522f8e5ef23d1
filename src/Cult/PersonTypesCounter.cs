/*
 * Counts PersonObjectInitializer components in the loaded scenes whose personType appears in
 * lookFor. Each match is logged with itself as context. The active scene name is logged next,
 * followed by one line per type with its count. The tally is cleared at the end, so each run
 * starts from zero.
 */
using Cult;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    [CreateAssetMenu(fileName = nameof(PersonTypesCounter) + GenericSceneOperation.AssetExtension,
                menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericSceneOperation) + "/" + nameof(PersonTypesCounter))]
    public class PersonTypesCounter : GenericSceneOperation
    {
        public List<EPersonType> lookFor;

        private Dictionary<EPersonType, int> _results = new Dictionary<EPersonType, int>();
        public override void SceneOperation()
        {
            var personsOnMap = FindObjectsOfType<PersonObjectInitializer>();

            foreach (var person in personsOnMap)
            {
                var type = person.personType;
                if(lookFor.Contains(type))
                {
                    Debug.LogError(person, person);
                    // A type with no matches never gets a key, so it is left out of the printed
                    // results instead of being shown as 0.
                    if(_results.ContainsKey(type))
                    {
                        _results[type]++;
                    }
                    else
                    {
                        _results.Add(type, 1);
                    }
                }
            }

            Debug.LogError($"{SceneManager.GetActiveScene().name}");
            foreach (var result in _results)
            {
                Debug.LogError($"{result.Key}: {result.Value}");
            }
            _results.Clear();
        }
    }
}
