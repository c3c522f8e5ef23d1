/*
 * Describes a timed or infinite modifier: its kind, visual prefab, duration and the statistics it
 * changes.
 */
using System;
using UnityEngine;


namespace Cult
{
    [Serializable]
    public class ModifierDescriptor : BaseDescriptor
    {
        /// <summary>
        /// Values are explicit and non-contiguous, so each member keeps its number when others are
        /// added or removed, and stored data refers to these numbers.
        /// </summary>
        public enum EModifierType
        {
            Neutral = 1,
            Panic = 6,
            Stuned = 8,

            Berserk = 12,

            DuringConvert = 21,
            DuringAction = 22,

            SiegeMode = 28,

            Insanity = 30,

            FaithBuff = 34,
            StrengthBuff = 35,
            ConvertingResistanceBuff = 36,
            ProphetAura = 37,
            NanoFibers = 38,
            FavoringGaze = 39,
            GodIsWithUs = 40,
            Absolution = 41,
            SectorBuff = 42,
            ActivityBuff = 43,

            SectorDebuff = 44,
        }

        public string name;
        public EModifierType modifierType;
        public GameObject prefab;
        public bool isInfinite = false;
        public float duration;
        public Statistics modifiedStatistics;

        /// <summary>
        /// Prepares modifiedStatistics by having it compute its base values, passing false.
        /// </summary>
        internal void Initialize()
        {
            modifiedStatistics.CalculateBaseValues(false);
        }
    }
}
