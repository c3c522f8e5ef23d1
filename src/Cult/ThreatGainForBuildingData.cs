/*
 * Holds threat and gain factors per building type, read from spreadsheet rows or JSON.
 * LoadDataFromSheet rebuilds the entry list from scratch. InjectDataToDescriptors then copies each
 * entry onto the building descriptor of the same type, found through GameFlowController's
 * PrefabsManager, and skips types that have no descriptor.
 */
using System.Collections.Generic;
using System.Globalization;
using Cult.Helper;
using GoogleSheetsToUnity;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Holds one row's values. It is serializable so that Unity can store the list of entries
    /// inside the asset.
    /// </summary>
    [System.Serializable]
    public class ThreatGainForBuildingEntry
    {
        public BuildingTypeDescriptor.TypesOfBuildings buildingType;
        public float threatFactor;
        public float gainFactor;

        public ThreatGainForBuildingEntry(BuildingTypeDescriptor.TypesOfBuildings type, float threat, float gain)
        {
            buildingType = type;
            threatFactor = threat;
            gainFactor = gain;
        }
    }

    [CreateAssetMenu(fileName = nameof(ThreatGainForBuildingData) + "" + SheetData.AssetExtension,
                        menuName = ScriptableAssetHelper.ScriptableObjectPath + "SheetsData/" + nameof(ThreatGainForBuildingData))]
    public class ThreatGainForBuildingData : SheetData
    {
        [SerializeField]
        private List<ThreatGainForBuildingEntry> _entries = new List<ThreatGainForBuildingEntry>();

        internal List<ThreatGainForBuildingEntry> Entries
        {
            get
            {
                return _entries;
            }
        }
        protected override string JsonFileName
        {
            get
            {
                return "ThreatGainForBuilding";
            }
        }

        protected override void LoadDataFromJson()
        {
            // Only the entries list is taken from the instance that JsonHelper loads from
            // JsonPath.
            ThreatGainForBuildingData entry = JsonHelper.LoadJson<ThreatGainForBuildingData>(JsonPath);
            _entries = entry.Entries;
        }

        public override void LoadDataFromSheet(List<RowData> loadedData)
        {
            // Clearing first means each import fully replaces the earlier entries. If a row fails
            // to parse partway, only the rows read before it remain.
            _entries.Clear();

            // columns organization
            int startingCollumOfData = 1;
            int buildingTypeCollumn = 0;
            int gainFactorCollumn = 2;
            int threatFactorCollumn = 1;

            // Starting at index 1 skips the first row. A later row whose cells read a building
            // type name, "1.5" and "0.25" gives threatFactor 1.5 and gainFactor 0.25.
            for (int rowNumber = startingCollumOfData; rowNumber < loadedData.Count; rowNumber++)
            {
                var row = loadedData[rowNumber];
                List<GSTU_Cell> cells = row.cells;

                // Enum.Parse is case-sensitive and throws on an unknown name, so the cell must
                // match an enum member exactly or hold its numeric value.
                BuildingTypeDescriptor.TypesOfBuildings buildingType = 
                    (BuildingTypeDescriptor.TypesOfBuildings)System.Enum.Parse(typeof(BuildingTypeDescriptor.TypesOfBuildings), cells[buildingTypeCollumn].value);
                // InvariantCulture makes "0.5" read as one half on any machine locale, while "0,5"
                // does not.
                float threatFactor = float.Parse(cells[threatFactorCollumn].value, CultureInfo.InvariantCulture);
                float gainFactor = float.Parse(cells[gainFactorCollumn].value, CultureInfo.InvariantCulture);

                var entry = new ThreatGainForBuildingEntry(
                    buildingType,
                    threatFactor,
                    gainFactor
                );

                _entries.Add(entry);
            }
        }

        public void InjectDataToDescriptors()
        {
            BuildingDescriptors descriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.buildingDescriptors;

            foreach (var entry in _entries)
            {
                // A type with no descriptor is skipped silently, and its factors stay only in this
                // asset.
                BuildingTypeDescriptor buildingDescriptor = descriptor.FindByType(entry.buildingType);
                if (buildingDescriptor != null)
                {
                    buildingDescriptor.ThreatFactor = entry.threatFactor;
                    buildingDescriptor.GainFactor = entry.gainFactor;
                }
            }
        }
    }
}
