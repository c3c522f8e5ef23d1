using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    [CreateAssetMenu(fileName = nameof(SetThreeLightsLayersExceptPrefabs) + GenericSceneOperation.AssetExtension,
        menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericSceneOperation) + "/" + nameof(SetThreeLightsLayersExceptPrefabs))]
    public class SetThreeLightsLayersExceptPrefabs : GenericSceneOperation
    {
        /// <summary>
        /// Inspector options for the light check. SceneOperation and FindAndChangeLights have empty
        /// bodies, so running this asset changes nothing.
        /// </summary>
        public bool findWrongLights;
        public bool repairWrongLights;

        private List<Object> _foundPrefabs;
        public override void SceneOperation()
        {
        }

        private void FindAndChangeLights()
        {
        }
    }
}
