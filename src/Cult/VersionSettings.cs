/*
 * A ScriptableObject holding the build's version string, build type and cheat flag. Version and
 * BuildType load lazily: the first get reads JSON from the StreamingAssets files "version" and
 * "type" through JsonHelper. If loading fails, the serialized value is kept and the error is
 * logged. The save methods write the current values back as JSON. IsCurrentVersionNewerThan
 * compares only the fourth dotted part, and ReturnSelectedElements lists the bit positions set in
 * a build-type flag.
 */
using System;
using System.Collections.Generic;
using Cult.Helper;
using RentaTro;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    [Serializable]
    [CreateAssetMenu(fileName = "VersionSettings.asset", menuName = "ScriptableObject/VersionSettings")]
    public class VersionSettings : ScriptableObject
    {
        #region Constants
        const string GAMEFLOW_CONTROLLER_PATH = "Assets/Resources/UI/GameFlowController.prefab";
        #endregion

        #region Private fields

        [InfoBox("There is ObjectDisabler component, which can be attached to any gameObject. It disables/destroys object depending on the chosen build version.")]
        [EnumSingleFlag]
        [SerializeField] private EBuildType _buildType;

        [SerializeField] private bool _cheatsEnabled = false;

        [OnValueChanged("SetAchievementsSdk")]
        [SerializeField] private RentaTroManager.EAchievementsSdk _achievementsSdk;

        /// <summary>
        /// An instance field, unlike the static version flag, so each asset reads the type file on
        /// its own first access.
        /// </summary>
        private bool _buildTypeInitialized;

        #endregion

        #region Properties

        /// <summary>
        /// Static, so the first Version read on any instance marks loading done for all of them.
        /// Other instances then return their serialized value without reading the file.
        /// </summary>
        private static bool _versionInitialized = false;

        [SerializeField] string _version = "0.0.0.0";
        public string Version
        {
            get
            {
                if (!_versionInitialized)
                {
                    _versionInitialized = true;
                    LoadVersionFromFile();
                }

                return _version;
            }
        }

        public bool ShowcaseOrProductionBuild
        {
            get
            {
                // Reading through BuildType triggers the lazy file load if it has not happened
                // yet.
                EBuildType buildType = BuildType;
                return buildType == EBuildType.ShowcaseBuild || buildType == EBuildType.ProductionBuild;
            }
        }

        public EBuildType BuildType
        {
            get
            {
                if (!_buildTypeInitialized)
                {
                    _buildTypeInitialized = true;
                    LoadBuildTypeFromFile();
                }

                // If the type file is missing or cannot be parsed, the inspector value is
                // returned.
                return _buildType;
            }

            set
            {
                // Changes only the in-memory value; SaveBuildTypeToJson is what writes it to a
                // file.
                _buildType = value;
            }
        }

        public bool CheatsEnabled
        {
            get { return _cheatsEnabled; }
        }

        public RentaTroManager.EAchievementsSdk AchievementsSdk
        {
            set
            {
                _achievementsSdk = value;
                SetAchievementsSdk();
            }
        }

        private string VersionJsonPath
        {
            get
            {
                return Application.streamingAssetsPath + "/version";
            }
        }

        private string TypeJsonPath
        {
            get
            {
                return Application.streamingAssetsPath + "/type";
            }
        }
        #endregion

        void SetAchievementsSdk()
        {
        }

        #region version handling

        private class VersionData
        {
            public string version = "0.0.0.0";
            public VersionData(string versionToSet)
            {
                this.version = versionToSet;
            }
        }

        private void LoadVersionFromFile()
        {
            try
            {
                VersionData versionData = JsonHelper.LoadJson<VersionData>(VersionJsonPath);
                SetVersion(versionData.version);
            }
            catch (Exception e)
            {
                Debug.Log("Couldn't load data from json for versionData.\n" + e);
            }
        }

        public void SetVersion(string newVersion)
        {
            _version = newVersion;
        }
        #endregion

        #region buildType handling
        private class BuildTypeData
        {
            public string buildType;

            public BuildTypeData(EBuildType typeToSet)
            {
                buildType = typeToSet.ToString();
            }


            public EBuildType BuildType
            {
                get
                {
                    // Enum.Parse throws for a name that is not in EBuildType.
                    // LoadBuildTypeFromFile catches and logs that error.
                    return (EBuildType)Enum.Parse(typeof(EBuildType), buildType);
                }
            }
        }


        private void LoadBuildTypeFromFile()
        {
            try
            {
                BuildTypeData loadedData = JsonHelper.LoadJson<BuildTypeData>(TypeJsonPath);
                BuildType = loadedData.BuildType;
            }
            catch (Exception e)
            {
                Debug.Log("Couldn't load data from json for buildType.\n" + e);
            }
        }
        #endregion

        internal List<int> ReturnSelectedElements(EBuildType buildFlag)
        {
            List<int> result = new List<int>();
            // Bit i of the flag maps to index i, so a flag with bits 0 and 2 set yields [0, 2].
            // Only as many bits are checked as EBuildType has values.
            for (int i = 0; i < Enum.GetValues(typeof(EBuildType)).Length; i++)
            {
                int layer = 1 << i;
                if ((buildFlag & (EBuildType)layer) != 0)
                {
                    result.Add(i);
                }
            }

            return result;
        }

        #region Saving to file

        [Button]
        [PropertyOrder(-1)]
        public void SaveVersionToJson()
        {
            // Uses the serialized field directly, so saving does not first load the file.
            VersionData data = new VersionData(_version);
            JsonHelper.SaveJson(VersionJsonPath, data);
        }

        public bool IsCurrentVersionNewerThan(string versionToCheck)
        {
            bool result = false;
            string[] versionMinorNumbers = versionToCheck.Split('.');
            string[] currentVersionMinorNumbers = this.Version.Split('.');
            string versionToCheckMinor = versionMinorNumbers[3];
            string currentVersionMinor = currentVersionMinorNumbers[3];

            if (int.Parse(currentVersionMinor) > int.Parse(versionToCheckMinor))
            {
                result = true;
            }

            return result;
        }

        public void SaveBuildTypeToJson(string path)
        {
            // Reads the field, not BuildType, so no type file is loaded before writing.
            BuildTypeData data = new BuildTypeData(_buildType);
            JsonHelper.SaveJson(path, data);
        }
        #endregion
    }
}
