/*
 * Holds threat and gain factors per person type, read from spreadsheet rows or JSON.
 * LoadDataFromSheet rebuilds the list from the second row on, reading the type, threat and gain
 * from columns 0, 1 and 2. InjectDataToDescriptors then writes each entry's factors into the
 * person descriptor that FindByType returns.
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
    /// Holds one row's values. It is serializable so that the entries list can be stored in the
    /// asset.
    /// </summary>
    [System.Serializable]
    public class ThreatGainForPersonEntry
    {
        public EPersonType personType;
        public float threatFactor;
        public float gainFactor;

        public ThreatGainForPersonEntry(EPersonType type, float threat, float gain)
        {
            personType = type;
            threatFactor = threat;
            gainFactor = gain;
        }
    }

    [CreateAssetMenu(fileName = nameof(ThreatGainForPersonData) + "" + SheetData.AssetExtension,
                        menuName = ScriptableAssetHelper.ScriptableObjectPath + "SheetsData/" + nameof(ThreatGainForPersonData))]
    public class ThreatGainForPersonData : SheetData
    {
        private bool _initialized;

        [SerializeField]
        private List<ThreatGainForPersonEntry> _entries = new List<ThreatGainForPersonEntry>();

        protected override string JsonFileName
        {
            get
            {
                return "ThreatGainForPersons";
            }
        }

        internal List<ThreatGainForPersonEntry> Entries
        {
            get
            {
                return _entries;
            }
        }

        protected override void LoadDataFromJson()
        {
            // Only the entries list is taken from the instance that JsonHelper loads from
            // JsonPath.
            ThreatGainForPersonData entry = JsonHelper.LoadJson<ThreatGainForPersonData>(JsonPath);
            _entries = entry.Entries;
        }

        public override void LoadDataFromSheet(List<RowData> loadedData)
        {
            // Clearing first makes each import a full replacement. If a parse throws partway, only
            // the earlier rows remain.
            _entries.Clear();

            // columns organization
            int startingCollumOfData = 1;
            int personTypeCollumn = 0;
            int gainFactorCollumn = 2;
            int threatFactorCollumn = 1;

            // Index 0 is skipped as the first row. A row reading a person type name, "2" and "0.5"
            // yields threatFactor 2 and gainFactor 0.5, because threat is in column 1 and gain in
            // column 2.
            for (int rowNumber = startingCollumOfData; rowNumber < loadedData.Count; rowNumber++)
            {
                var row = loadedData[rowNumber];
                List<GSTU_Cell> cells = row.cells;

                // The cell must name an EPersonType member exactly, or give its number; otherwise
                // Enum.Parse throws.
                EPersonType personType = (EPersonType)System.Enum.Parse(typeof(EPersonType), cells[personTypeCollumn].value);
                // InvariantCulture requires a dot as the decimal separator, whatever the machine
                // locale.
                float threatFactor = float.Parse(cells[threatFactorCollumn].value, CultureInfo.InvariantCulture);
                float gainFactor = float.Parse(cells[gainFactorCollumn].value, CultureInfo.InvariantCulture);

                var entry = new ThreatGainForPersonEntry(
                    personType,
                    threatFactor,
                    gainFactor
                );

                _entries.Add(entry);
            }
        }

        public void InjectDataToDescriptors()
        {
            PersonDescriptors descriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors;

            foreach (var entry in _entries)
            {
                // There is no null check here, unlike the building version. Every person type in
                // the list needs a descriptor, or the assignments below throw.
                PersonTypeDescriptor personDescriptor = descriptor.FindByType(entry.personType);
                personDescriptor.ThreatFactor = entry.threatFactor;
                personDescriptor.GainFactor = entry.gainFactor;
            }
        }
    }
}
