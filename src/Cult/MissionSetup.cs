/*
 * Stores a mission name and the paths of its scenes as a ScriptableObject asset. CreateSetupAsset
 * fetches or creates the asset at a path built from the mission name. It then fills the asset
 * through UpdateSetupAsset, which also saves it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Cult
{
    [CreateAssetMenu(fileName = "MissionXSetup" + GenericSceneOperation.AssetExtension,
        menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(MissionSetup))]
    public class MissionSetup : ScriptableObject
    {
        public void UpdateSetupAsset(string missionName, List<string> scenes)
        {
            this.missionName = missionName;
            // The list is copied into a new array, so later changes to the caller's list do not
            // reach the asset.
            thisMissionScenesPaths = scenes.ToArray();
            ScriptableAssetHelper.SaveAsset(this);
        }

        public static void CreateSetupAsset(string missionName, List<string> scenes)
        {
            // For example, a mission named "Alpha" maps to "MissionsSetups/Alpha".
            string path = $"MissionsSetups/{missionName}";
            MissionSetup thisMissionSetup = ScriptableAssetHelper.GetOrCreateAsset<MissionSetup>(path);

            thisMissionSetup.UpdateSetupAsset(missionName, scenes);
            ScriptableAssetHelper.SaveAsset(thisMissionSetup);
        }

        public string missionName;
        public string[] thisMissionScenesPaths;
    }
}
