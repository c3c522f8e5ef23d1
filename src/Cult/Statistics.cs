/*
 * Holds a unit's sixteen stats as two parallel arrays indexed by EStatistic: raw base values and
 * additive modifier deltas. Serialized per-stat fields are synced with the base array in one
 * direction or the other by CalculateBaseValues. Properties return base plus delta, and their
 * setters store only the delta, leaving base values unchanged. Active Modifier objects are kept in
 * a list, and Recalculate rebuilds the deltas by zeroing them and calling each modifier's Modifie
 * in list order. Strength and AttackTime also scale their base by a loaded attack factor.
 */
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class Statistics : IStatDataProvider<Statistics.EStatistic>
    {
		
		/// <summary>
		/// The numeric values are the array indices used throughout this class, so they must stay
		/// 0-15 and match numberOfStatistics.
		/// </summary>
		public enum EStatistic
		{
			Strength = 0,
			Charizma = 1,
			Cunning = 2,
			Piety = 3,
			MaxSpeed = 4,
			ConvertingResistance = 5,
			AttackSpeed = 6,
			AttackRange = 7,
			Armor = 8,
			Armorpiercing = 9,
			VisualRange = 10,
			MaxHP = 11,
			MaxFaith = 12,
			SecondaryAttackStrength = 13,
			DamageDelay = 14,
			Heal = 15
		}

        public const int numberOfStatistics = 16;
        int[] baseValues = new int[numberOfStatistics];
        int[] modValues = new int[numberOfStatistics];

        /// <summary>
        /// -1 marks the serialized fields as not yet filled; CalculateBaseValues then copies the
        /// array into the fields instead of the other way.
        /// </summary>
        [SerializeField] int baseStrength = -1;

        [SerializeField]
        private int secondaryAttackStrength;

        [SerializeField] int baseCharizma;
        [SerializeField] int baseCunning;
        [SerializeField] int basePiety;
        [SerializeField] int baseMaxSpeed;
        [SerializeField] int baseConvertingResistance;
        [SerializeField] int baseAttackSpeed;
        [SerializeField] int baseAttackRange;
        [SerializeField] int baseArmor;
        [SerializeField] int baseArmorpiercing;
        [SerializeField] int baseVisualRange;
        [SerializeField] int baseMaxHP;
        [SerializeField] int baseMaxFaith;
        [SerializeField] int baseDamageDelay;
        [SerializeField] int baseHeal;
        [SerializeField] float _attackMod = 1.0f;
        public bool IsSet { get; private set; }

        List<Modifier> currentModifiers = new List<Modifier>();

        internal void AddStats(Statistics upgradeStatistics)
        {
            for (int i = 0; i < baseValues.Length; ++i)
            {
                // The upgrade's base values are added as deltas here, but Recalculate zeroes every
                // delta, so these additions do not survive a later Recalculate.
                modValues[i] += upgradeStatistics.baseValues[i];
            }
        }

        internal void RemoveStats(Statistics upgradeStatistics)
        {
            for (int i = 0; i < baseValues.Length; ++i)
            {
                modValues[i] -= upgradeStatistics.baseValues[i];
            }
        }

        public Statistics()
        {
        }

        public Statistics(Statistics s)
        {
            // The source is synced first so that its arrays reflect its serialized fields before
            // copying; modifiers are not copied by this constructor.
            s.CalculateBaseValues();
            for (int i = 0; i < baseValues.Length; i++)
            {
                baseValues[i] = s.baseValues[i];
                modValues[i] = s.modValues[i];
            }
            _attackMod = s._attackMod;
            // The new object's baseStrength is still -1, so this call copies the copied arrays
            // into its serialized fields.
            CalculateBaseValues();
        }

        public void AssignNewStats(Statistics s)
        {
            s.CalculateBaseValues();
            for (int i = 0; i < baseValues.Length; i++)
            {
                baseValues[i] = s.baseValues[i];
                modValues[i] = s.modValues[i];
            }
            _attackMod = s._attackMod;
            // Modifiers are appended to this object's existing list, not replacing it.
            foreach (var modifier in s.currentModifiers)
            {
                currentModifiers.Add(modifier);
            }

            // Override forces the fields to be taken from the freshly copied arrays, even if this
            // object already had fields set.
            CalculateBaseValues(true);
        }

        public void CalculateBaseValues(bool shouldOverride = false)
        {
            // Direction is chosen by the sentinel: when the fields are filled and no override is
            // requested, fields go into the array; otherwise the array goes into the fields.
            if (baseStrength != -1 && !shouldOverride)
            {
                baseValues[0] = baseStrength;
                baseValues[1] = baseCharizma;
                baseValues[2] = baseCunning;
                baseValues[3] = basePiety;
                baseValues[4] = baseMaxSpeed;
                baseValues[5] = baseConvertingResistance;
                baseValues[6] = baseAttackSpeed;
                baseValues[7] = baseAttackRange;
                baseValues[8] = baseArmor;
                baseValues[9] = baseArmorpiercing;
                baseValues[10] = baseVisualRange;
                baseValues[11] = baseMaxHP;
                baseValues[12] = baseMaxFaith;
                baseValues[13] = secondaryAttackStrength;
                baseValues[14] = baseDamageDelay;
                baseValues[15] = baseHeal;
            }
            else
            {
                baseStrength = baseValues[0];
                baseCharizma = baseValues[1];
                baseCunning = baseValues[2];
                basePiety = baseValues[3];
                baseMaxSpeed = baseValues[4];
                baseConvertingResistance = baseValues[5];
                baseAttackSpeed = baseValues[6];
                baseAttackRange = baseValues[7];
                baseArmor = baseValues[8];
                baseArmorpiercing = baseValues[9];
                baseVisualRange = baseValues[10];
                baseMaxHP = baseValues[11];
                baseMaxFaith = baseValues[12];
                secondaryAttackStrength = baseValues[13];
                baseDamageDelay = baseValues[14];
                baseHeal = baseValues[15];
            }

            IsSet = true;
        }

        public void AddModifier(Modifier mod)
        {
            // Re-adding the same instance moves it to the end, so it runs last in Recalculate.
            if (currentModifiers.Contains(mod))
            {
                currentModifiers.Remove(mod);
            }
            currentModifiers.Add(mod);

            Recalculate();
        }

        public void RemoveModifier(Modifier modifier)
        {
            foreach (var mod in currentModifiers)
            {
                // Matching is by runtime type, not instance: the first modifier of the same class
                // is removed, even if it is a different object.
                if (mod.GetType() == modifier.GetType())
                {
                    currentModifiers.Remove(mod);
                    break;
                }
            }

            Recalculate();
        }

        public float Strength
        {
            // Example: base 10, attack factor 1.5, delta 0 gives 15. The setter stores a rounded
            // difference from the unscaled base.
            get { return baseValues[0] * _attackMod + modValues[0]; }
            set { modValues[0] = Mathf.RoundToInt(value - baseValues[0]); }
        }

        public int Charizma
        {
            get { return baseValues[1] + modValues[1]; }
            set { modValues[1] = value - baseValues[1]; }
        }

        public int Cunning
        {
            get { return baseValues[2] + modValues[2]; }
            set { modValues[2] = value - baseValues[2]; }
        }

        public int Piety
        {
            get { return baseValues[3] + modValues[3]; }
            set { modValues[3] = value - baseValues[3]; }
        }

        public int MaxSpeed
        {
            get { return baseValues[4] + modValues[4]; }
            set
            {
                modValues[4] = value - baseValues[4];
            }
        }

        public int BaseMaxSpeed
        {
            get {
                return baseMaxSpeed;
            }
        }

        public int BaseMaxFaith
        {
            get
            {
                return baseMaxFaith;
            }
        }

        public int ConvertingResistance
        {
            get { return baseValues[5] + modValues[5]; }
            set { modValues[5] = value - baseValues[5]; }
        }

        public float AttackTime
        {
            get { return baseValues[6] * _attackMod + modValues[6]; }
            set { modValues[6] = Mathf.RoundToInt(value - baseValues[6]); }
        }

        public int AttackRange
        {
            get { return baseValues[7] + modValues[7]; }
            set { modValues[7] = value - baseValues[7]; }
        }

        public int Armor
        {
            get { return baseValues[8] + modValues[8]; }
            set { modValues[8] = value - baseValues[8]; }
        }

        public int ArmorPiercing
        {
            get { return baseValues[9] + modValues[9]; }
            set { modValues[9] = value - baseValues[9]; }
        }

        public int VisualRange
        {
            get { return baseValues[10] + modValues[10]; }
            set { modValues[10] = value - baseValues[10]; }
        }

        public int MaxHP
        {
            get { return baseValues[11] + modValues[11]; }
            set { modValues[11] = value - baseValues[11]; }
        }

        public int MaxFaith
        {
            get { return baseValues[12] + modValues[12]; }
            set { modValues[12] = value - baseValues[12]; }
        }

        public int SecondAttackStrength
        {
            get { return baseValues[13] + modValues[13]; }
            set { modValues[13] = value - baseValues[13]; }
        }

        public int DamageDelay
        {
            get { return baseValues[14] + modValues[14]; }
            set { modValues[14] = value - baseValues[14]; }
        }

        public int Heal
        {
            get { return baseValues[15] + modValues[15]; }
            set { modValues[15] = value - baseValues[15]; }
        }

        public float AttackMod
        {
            get { return _attackMod; }
        }

        public StatData GetStatData(EStatistic statistic)
        {
            return StatDataAtIndex((int)statistic);
        }

        private StatData StatDataAtIndex(int index)
        {
            int modifier = modValues[index];
            int baseValue = baseValues[index];

            // Stats with a base of 0 or 1 and no delta return null, except Strength and
            // ConvertingResistance, which are always reported.
            if (baseValue > 1 || modifier != 0 || IsAlwaysVisibleStat(index))
            {
                StatData.EModifier statModifier;

                if (modifier > 0)
                {
                    statModifier = StatData.EModifier.Buffed;
                }
                else if (modifier < 0)
                {
                    statModifier = StatData.EModifier.Nerfed;
                }
                else
                {
                    statModifier = StatData.EModifier.None;
                }

                // This value is base plus delta without the attack factor, so for Strength it can
                // differ from the Strength property.
                return new StatData(GetStatValue(index), statModifier);
            }

            return null;
        }

        private bool IsAlwaysVisibleStat(int index)
        {
            // Strength and convert resistance statistics
            return index == 0 || index == 5;
        }

        private int GetStatValue(int index)
        {
            return baseValues[index] + modValues[index];
        }

        public void Recalculate()
        {
            // Every delta is reset before the modifiers are reapplied, so changes made to deltas
            // outside Modifie do not survive this call.
            for (int i = 0; i < modValues.Length; ++i)
            {
                modValues[i] = 0;
            }

            int count = currentModifiers.Count;
            for (int i = 0; i < count; ++i)
            {
                currentModifiers[i].Modifie();
            }
        }

        public int GetBaseValue(int which)
        {
            return baseValues[which];
        }
        public int GetModValue(int which)
        {
            return modValues[which];
        }

        internal void SetBaseValue(int j, int v)
        {
            baseValues[j] = v;
        }

        public void LoadStatisticsFromSheet(List<string> loadedStatistics)
        {
            // Sheet columns 0-13 follow the enum order, column 14 is Heal and column 15 is the
            // attack factor; damage delay is not read from the sheet.
            baseStrength = int.Parse(loadedStatistics[0]);
            baseCharizma = int.Parse(loadedStatistics[1]);
            baseCunning = int.Parse(loadedStatistics[2]);
            basePiety = int.Parse(loadedStatistics[3]);
            baseMaxSpeed = int.Parse(loadedStatistics[4]);
            baseConvertingResistance = int.Parse(loadedStatistics[5]);
            baseAttackSpeed = int.Parse(loadedStatistics[6]);
            baseAttackRange = int.Parse(loadedStatistics[7]);
            baseArmor = int.Parse(loadedStatistics[8]);
            baseArmorpiercing = int.Parse(loadedStatistics[9]);
            baseVisualRange = int.Parse(loadedStatistics[10]);
            baseMaxHP = int.Parse(loadedStatistics[11]);
            baseMaxFaith = int.Parse(loadedStatistics[12]);
            secondaryAttackStrength = int.Parse(loadedStatistics[13]);
            baseHeal = int.Parse(loadedStatistics[14]);
            // Decimal comma becomes a point before parsing, so either separator parses under
            // any culture.
            string  attackMod = loadedStatistics[15].Replace(',','.');
            _attackMod = float.Parse(attackMod, CultureInfo.InvariantCulture);
        }
    }
}
