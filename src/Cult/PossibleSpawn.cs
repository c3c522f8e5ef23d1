/*
 * Serialized spawn option: a person type, a 0–100 chance and a hidden minimal difficulty.
 */
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class PossibleSpawn
    {
        public EPersonType type;
        [Range(0, 100)]
        public int spawnChance = 1;
        [HideInInspector]
        public int minimalDifficultyLevel;
    }
}
