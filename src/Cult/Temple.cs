/*
 * Stores faith, gaining a fixed income on its timer and extra faith from praying workers,
 * according to their piety. On Start the temple registers itself with the person manager. When
 * converted, it moves between cults' temple lists. It takes its faith-per-unit value from each
 * level's descriptor. Every faith gain, whether passive or from prayer, goes through
 * InternalAddResources, which also updates achievements and the owning player's faith total.
 */
using System;
using System.Linq;
using Photon;
using UnityEngine;

namespace Cult
{
    public class Temple : ResourceBuilding
    {
        protected override ResourceBuildingBars BarsPrefab => PrefabsManager.UI.bars.templeBars;
        protected override float ResourcesAddInterval => TimePeriods.TempleFaithIncome;
        protected override int ResourceIncome => EconomyParameters.faithTempleIncome;

        protected override Color ResourceColor => Colors.faith;
        /// <summary>
        /// When map settings block praying, resourcing is off for temples.
        /// </summary>
        internal override bool ResourcingEnabled => !CGC.i.mapSettings.IsInteractionBlocked(Interaction.Interactions.Pray);

        internal override Color FirstBarColor => BarsColors.faithResource;

        internal int FaithPerUnit { get; private set; } = 0;

        /// <summary>
        /// Rebuilt from the current level's descriptor on every read, so it follows level changes.
        /// </summary>
        public override StatisticsData StatisticsData
        {
            get
            {
                BuildingTypeDescriptor descriptor = (BuildingTypeDescriptor) DescriptorOfThisObject;
                
                BuildingTypeDescriptor.ResourceBuilding currentBuildingDescriptor
                    = descriptor.GetResourceBuildingDescriptor(Level);

                var statisticsData = new StatisticsData(unitCap: currentBuildingDescriptor.holoLocatorsCount,
                    faithPerUnit: currentBuildingDescriptor.faithPerUnitOnRelease);

                return statisticsData;
            }
        }

        #region UNITY_MESSAGES

        protected override void Awake()
        {
            base.Awake();
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.Temple;
        }

        protected override void Start()
        {
            base.Start();
            // The Contains check keeps the temple from being listed twice.
            if (!CGC.i.PersonManager.Temples.Contains(this))
            {
              CGC.i.PersonManager.Temples.Add(this);
            }
        }

        #endregion

        protected override bool ValidateInteraction(Person person)
        {
            return person.ActiveInteraction.InteractionType == Interaction.Interactions.Pray;
        }

        protected override void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy, bool visualizationAndAchievements)
        {
            // Removed from the old owner's list before conversion and added to the new owner's
            // list after base conversion has changed Cult.
            Cult.RemoveTemple(this);
            
            base.FinishConverting(newCult, newFaithValue, changeStrategy, visualizationAndAchievements);

            Cult.AddTemple(this);

            // The Converted animation flag is on for any owner other than the neutral cult.
            _currentModel.SetAnimationFlag("Converted", Cult != Cult.NeutralCult());
        }
        
        protected override void BuildingConqueredSound()
        {
            CGC.i.AudioEffectSingleton.PlaySpeakerSound("TempleConquered");
        }
        
        protected override void BuildingLostSound()
        {
            CGC.i.AudioEffectSingleton.PlaySpeakerSound("TempleLost");
        }

        protected override void AdditionalSetLevelActions(BuildingTypeDescriptor.ResourceBuilding descriptor)
        {
            base.AdditionalSetLevelActions(descriptor);
            FaithPerUnit = descriptor.faithPerUnitOnRelease;
        }

        public override void Pray(PersonObject gatherer)
        {
            int faithValue = gatherer.personStats.Piety;
            // Only the master client adds prayed faith, and zero or negative piety adds nothing.
            if (PhotonNetwork.isMasterClient && faithValue > 0)
            {
                InternalAddResources(faithValue);
                MakeFloatingText(gatherer, faithValue);
            }
        }

        internal void SpawnReleaseParticle()
        {
            FaithParticles faithParticles = PrefabsManager.Particles.faithParticles;
            GameObject particlePrefab = Cult.IsLocalPlayerTeam
                ? faithParticles.allyTempleFaithRelease
                : faithParticles.enemyTempleFaithRelease;
            PoolManager.SpawnAndDespawnAfter(particlePrefab, transform, 5);
        }

        protected override void InternalAddResources(int amount)
        {
            base.InternalAddResources(amount);

            if (IsLocalPlayerFaction)
            {
                Achievements.IncrementStats(EStats.FaithGenerated, amount);
            }
            
            // Counts the amount passed in, which can exceed what AddResources stored when the
            // store hits its cap.
            Cult.player.IncrementFaithCollected(amount);
        }
    }
}
