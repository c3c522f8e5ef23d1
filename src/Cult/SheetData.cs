/*
 * Base for inspector-serialized assets filled from spreadsheet rows. Subclasses parse rows in
 * LoadDataFromSheet and name their JSON file. Save writes the asset and then, only when
 * SheetsLoader.savingToJson is set, starts an asynchronous JSON export under that name.
 */
using Cult.Helper;
using GoogleSheetsToUnity;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public abstract class SheetData : SerializedScriptableObject
    {
        public const string AssetExtension = ".asset";

        protected abstract string JsonFileName { get; }
        /// <summary>
        /// Returns JsonFileName unchanged.
        /// </summary>
        public string JsonPath
        {
            get
            {
                return JsonFileName;
            }
        }
        public abstract void LoadDataFromSheet(List<RowData> loadedData);

        protected abstract void LoadDataFromJson();

        /// <summary>
        /// The asset is written first, then the optional JSON copy.
        /// </summary>
        public void Save()
        {
            ScriptableAssetHelper.SaveAsset(this);
            SaveToJson();
        }

        public void SaveToJson()
        {
            if (SheetsLoader.savingToJson)
                JsonHelper.SaveJsonAsync(JsonFileName, this);
        }
    }
}
