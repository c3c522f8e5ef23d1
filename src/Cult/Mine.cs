/*
 * A mine that turns a gatherer's Cunning into cult money, only on the master client. It tracks
 * membership in the person manager and in the cult's mine lists, and it can add gathered amounts
 * to an active GainCPUQuest. Deposited money is limited by what the cult's pocket accepts, while
 * statistics count the full amount.
 */
using System;
using UnityEngine;

namespace Cult
{
    public class Mine : ResourceBuilding
    {
        public bool questCounter; 
        private GainCPUQuest _referenceToQuest;
        protected override void Awake()
        {
            base.Awake();
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.Mine;
        }

        protected override ResourceBuildingBars BarsPrefab
        {
            get
            {
                return PrefabsManager.UI.bars.mineBars;
            }
        }
        
        protected override float ResourcesAddInterval
        {
            get
            {
                return TimePeriods.MineMoneyIncome;
            }
        }
        
        protected override int ResourceIncome
        {
            get
            {
                return EconomyParameters.moneyMineIncome;
            }
        }

        protected override Color ResourceColor
        {
            get { return Colors.cryptoCurrency; }
        }

        internal override bool CanStoreMoreResources
        {
            get
            {
                // True when the cult's pocket has space or the base building can still store
                // resources.
                return Cult.HasSpaceInPocket || base.CanStoreMoreResources;
            }
        }
        
        internal override Color FirstBarColor
        {
            get
            {
                return BarsColors.moneyResource;
            }
        }
        
        public override StatisticsData StatisticsData
        {
            get
            {
                var tmpDescriptor = (BuildingTypeDescriptor) DescriptorOfThisObject;
                BuildingTypeDescriptor.ResourceBuilding tmpRBDes = tmpDescriptor.GetResourceBuildingDescriptor(Level);
                return new StatisticsData(tmpRBDes.holoLocatorsCount);
            }
        }

        protected override void Start()
        {
            // The Mines list gets this mine only once, even if Start runs again.
            if (!CGC.i.PersonManager.Mines.Contains(this))
                CGC.i.PersonManager.Mines.Add(this);
            
            base.Start();
        }

        protected override bool ValidateInteraction(Person person)
        {
            // Only Earn interactions are accepted at a mine.
            return person.ActiveInteraction.InteractionType == Interaction.Interactions.Earn;
        }

        protected override void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy,bool visualizationAndAchievements)
        {
            // The mine is moved from the old cult's list to the new one around the base
            // conversion, which changes Cult.
            Cult.RemoveMine(this);
            base.FinishConverting(newCult, newFaithValue, changeStrategy, visualizationAndAchievements);
            Cult.AddMine(this);
        }

        protected override void BuildingConqueredSound()
        {
            CGC.i.AudioEffectSingleton.PlaySpeakerSound("MineConquered");
        }

        protected override void BuildingLostSound()
        {
            CGC.i.AudioEffectSingleton.PlaySpeakerSound("MineLost");
        }

        public override void Earn(PersonObject gatherer)
        {
            var valueOfGathering = gatherer.personStats.Cunning;

            // Only the master client adds resources, and a gatherer with zero or negative Cunning
            // adds nothing.
            if (PhotonNetwork.isMasterClient && valueOfGathering > 0)
            {
                InternalAddResources(valueOfGathering);
                MakeFloatingText(gatherer, valueOfGathering);
                
                if (questCounter)
                {
                    // The first active GainCPUQuest is looked up once and cached. Each gathering
                    // adds its full value to the quest's gainedAlready.
                    if (_referenceToQuest == null)
                        _referenceToQuest = CGC.i.StoryControler.activeQuests.Find(x => x is GainCPUQuest) as GainCPUQuest;
                    if (_referenceToQuest != null)
                        _referenceToQuest.gainedAlready += valueOfGathering;
                }
            }
        }

        protected override void InternalAddResources(int amount)
        {
            // Only the amount the cult pocket reports as accepted, if positive, reaches the base
            // building. Achievements and the player's crypto counter still use the requested
            // amount.
            var amountToAdd = Cult.AddMoneyToCultPocket(amount);
            if (amountToAdd > 0)
                base.InternalAddResources(amountToAdd);
            if (IsLocalPlayerFaction)
                Achievements.IncrementStats(EStats.MoneyGathered, amount);
            Cult.player.IncrementCryptoCollected(amount);
            Cult.UpdateMoney();
        }
    }
}
