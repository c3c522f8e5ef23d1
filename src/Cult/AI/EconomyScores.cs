/*
 * Holds four serializable float scores for the AI economy; Save and Load pass this whole object,
 * with a null third argument, to the save manager's primitive-data routines for the given ES3
 * file.
 */
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace Cult.AI
{
    [System.Serializable]
    public class EconomyScores : ISavable
    {
        public float units;
        public float unitSkills;
        public float resources;
        public float dogmas;

        #region ISavable Implementation

        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this, null);
        }

        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this, null);
        }

        #endregion
    }
}
