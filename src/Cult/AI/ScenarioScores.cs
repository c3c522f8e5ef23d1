/*
 * A plain serializable record of the four scenario scores. It is used for default scores, for
 * snapshots from WrappedScenarioScores, and for save data. Saving and loading go through
 * SaveGameManager, keyed by SavingID, so the ID must be set before either call.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace Cult.AI
{
    [System.Serializable]
    public class ScenarioScores : ISavable
    {
        public float conquer = 0;
        public float defensive = 0;
        public float harass = 0;
        public float aggressive = 0;

        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
        }

        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
        }
    }
}
