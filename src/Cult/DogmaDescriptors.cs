/*
 * Holds one serialized DogmaDescriptor per dogma, assigned in the Unity inspector, and indexes
 * them by their dogmaType so callers can look one up from a Dogma or from its type. Add must run
 * before lookups, as it is the only code here that fills DescriptorsDictionary. IsUnlockingAction
 * reports whether a player action is enabled by some dogma. It scans ListOfDescriptors in order
 * for the first descriptor whose unlockingAction contains the action, then rejects that descriptor
 * if it is flagged as not used in game. The heresy icon sits alongside but is not part of the
 * lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;

namespace Cult
{
    /// <summary>
    /// Serializable so Unity stores the fields below with the object that holds this one; the
    /// generic base is keyed by the dogma enum and holds DogmaDescriptor values.
    /// </summary>
    [System.Serializable]
    public class DogmaDescriptors : Descriptors<Dogma.PossibleDogmas, DogmaDescriptor>
    {
        /// <summary>
        /// Not a descriptor: Add leaves it out of the dictionary.
        /// </summary>
        public UnityEngine.Sprite heresyIcon;
        /// <summary>
        /// Add reads every descriptor field from here down, so each must be assigned before Add
        /// runs.
        /// </summary>
        public DogmaDescriptor cyberoccultism;
        public DogmaDescriptor neuroMisticism;
        public DogmaDescriptor cryptoCommandments;
        public DogmaDescriptor lightBringers;
        public DogmaDescriptor hands;
        public DogmaDescriptor serpents;
        public DogmaDescriptor brainImplant;
        public DogmaDescriptor AssaulterShieldPassive;
        public DogmaDescriptor GlobalUnitsLevelPassive;
        public DogmaDescriptor BomberBiggerExplosionPassive;
        public DogmaDescriptor GlobalUnitsRegenPassive;
        public DogmaDescriptor AssaulterSpeedBuff;
        public DogmaDescriptor DevoterEfficiencyBuff;
        /// <summary>
        /// Declared here but added near the end of Add; list order has no effect, because entries
        /// are keyed by dogmaType.
        /// </summary>
        public DogmaDescriptor UnlockPromoteToStealtherAction;
        public DogmaDescriptor PenitentHPBuff;
        public DogmaDescriptor PenitentSlowingPassive;
        public DogmaDescriptor PriestPopulationBuff;
        public DogmaDescriptor ProphetRessurectPassive;
        public DogmaDescriptor ProphetPopulationBuff;
        public DogmaDescriptor PriestStrengthBuff;
        public DogmaDescriptor ProphetLevelingBuff;
        public DogmaDescriptor GlobalUnfriendlyAreaPassive;
        public DogmaDescriptor ShooterVengeacePassive;
        public DogmaDescriptor UnlockInstantConvertAction;
        public DogmaDescriptor GlobalRandomConvertion;
        public DogmaDescriptor GlobalPlayerFaithBuff;
        public DogmaDescriptor DevoterCapacityBuff;
        public DogmaDescriptor HackerConvertingMachines;
        public DogmaDescriptor FighterCostDecrease;
        public DogmaDescriptor ProphetHPAuraPassive;
        public DogmaDescriptor GlobalUnitsFaithBuff;
        public DogmaDescriptor GlobalConvertedCitizenMoneyBuff;
        public DogmaDescriptor GlobalFaithBalancePassive;
        public DogmaDescriptor GlobalUnitsFaithstealPassive;
        public DogmaDescriptor GlobalBuildingsLongCapture;
        public DogmaDescriptor GlobalMonumentFaithRegenPassive;
        public DogmaDescriptor GlobalFaithStayAfterDeath;
        public DogmaDescriptor AscendentOneResistPassive;
        public DogmaDescriptor AscendentOneDetectionPassive;
        public DogmaDescriptor ProphetCombatBuff;
        public DogmaDescriptor UnlockAreaLoweringFaithAction;
        public DogmaDescriptor UnlockSacrificeNormalAction;
        public DogmaDescriptor UnlockMercyAction;
        public DogmaDescriptor UnlockSmashHitAction;
        public DogmaDescriptor UnlockAreaSmashHitAction;
        public DogmaDescriptor UnlockHealthForTemporaryDamageBoostAction;
        public DogmaDescriptor UnlockParalyzeGranadeThrowAction;
        public DogmaDescriptor UnlockGroupHealAction;
        public DogmaDescriptor UnlockGroupFuryAction;
        public DogmaDescriptor UnlockCharizmaBonusAction;
        public DogmaDescriptor UnlockGiveSuperFuryAction;
        public DogmaDescriptor UnlockConvertStandingAction;
        public DogmaDescriptor UnlockAttractCitizensToHQAction;
        public DogmaDescriptor UnlockSendPatrollingDroneAction;
        public DogmaDescriptor UnlockAreaConvertAction;
        public DogmaDescriptor UnlockSniperShootAction;
        public DogmaDescriptor UnlockBerserkAction;
        public DogmaDescriptor UnlockThrowNapalmGranadeAction;
        public DogmaDescriptor UnlockProtectUnitAction;
        public DogmaDescriptor UnlockAssassinateAction;
        public DogmaDescriptor UnlockCrucifiersWeaponChangeAction;
        public DogmaDescriptor UnlockStrengthInBloodAction;
        public DogmaDescriptor UnlockBrainTerminalOverloadAction;
        public DogmaDescriptor UnlockNanoCloakAction;
        public DogmaDescriptor UnlockDashAction;
        public DogmaDescriptor UnlockPromoteToBomberAction;
        public DogmaDescriptor UnlockPromoteToAgileFighterAction;
        public DogmaDescriptor UnlockPromoteToTankFighter;
        public DogmaDescriptor UnlockPromoteToShooterAction;
        public DogmaDescriptor UnlockPromoteToCrucifiedAction;

        public DogmaDescriptor GlobalDrugsBoostDogma;
        public DogmaDescriptor UnlockBoilingBlood;
        public DogmaDescriptor UnlockInsanity;
        public DogmaDescriptor UnlockGodsRay;
        public DogmaDescriptor UnlockProphetAura;
        public DogmaDescriptor Absolution;

        public DogmaDescriptor MoralChoiceKillFibbonaci;

        public DogmaDescriptor MoralChoiceSaveFibbonaci;

        public DogmaDescriptor MoralChoiceKillDealers;

        public DogmaDescriptor MoralChoiceSaveDealers;

        public DogmaDescriptor MoralChoiceKillHeretic;

        public DogmaDescriptor MoralChoiceSaveHeretic;

        public DogmaDescriptor MoralChoiceKillShereen;

        public DogmaDescriptor MoralChoiceSaveShereen;

        /// <summary>
        /// FormerlySerializedAs makes Unity load values stored under the name in the attribute into
        /// this field, so inspector data survives the rename.
        /// </summary>
        [FormerlySerializedAs("MoralChoiceResurectInClones")]
        public DogmaDescriptor MoralChoiceResurrectInClones;

        /// <summary>
        /// Same attribute for the companion field; removing either attribute stops values stored
        /// under the attribute's name from loading.
        /// </summary>
        [FormerlySerializedAs("MoralChoiceResurectInPeople")]
        public DogmaDescriptor MoralChoiceResurrectInPeople;
        public DogmaDescriptor BlankCreed;

        /// <summary>
        /// Rebuilds DescriptorsDictionary from scratch, replacing any earlier one. Each field added
        /// must be non-null and carry a distinct dogmaType. A null field makes the key selector
        /// throw NullReferenceException, and a repeated dogmaType makes ToDictionary throw
        /// ArgumentException. In both cases the old dictionary stays in place. A dogma type that no
        /// field supplies gets no entry.
        /// </summary>
        public override void Add()
        {
            var descriptors = new List<DogmaDescriptor>();

            descriptors.Add(cyberoccultism);
            descriptors.Add(neuroMisticism);
            descriptors.Add(cryptoCommandments);
            descriptors.Add(lightBringers);
            descriptors.Add(hands);
            descriptors.Add(serpents);
            descriptors.Add(brainImplant);
            descriptors.Add(AssaulterShieldPassive);
            descriptors.Add(GlobalUnitsLevelPassive);
            descriptors.Add(BomberBiggerExplosionPassive);
            descriptors.Add(GlobalUnitsRegenPassive);
            descriptors.Add(AssaulterSpeedBuff);
            descriptors.Add(DevoterEfficiencyBuff);
            descriptors.Add(PenitentHPBuff);
            descriptors.Add(PenitentSlowingPassive);
            descriptors.Add(PriestPopulationBuff);
            descriptors.Add(ProphetRessurectPassive);
            descriptors.Add(ProphetPopulationBuff);
            descriptors.Add(PriestStrengthBuff);
            descriptors.Add(ProphetLevelingBuff);
            descriptors.Add(GlobalUnfriendlyAreaPassive);
            descriptors.Add(ShooterVengeacePassive);
            descriptors.Add(UnlockInstantConvertAction);
            descriptors.Add(GlobalRandomConvertion);
            descriptors.Add(GlobalPlayerFaithBuff);
            descriptors.Add(DevoterCapacityBuff);
            descriptors.Add(HackerConvertingMachines);
            descriptors.Add(FighterCostDecrease);
            descriptors.Add(ProphetHPAuraPassive);
            descriptors.Add(GlobalUnitsFaithBuff);
            descriptors.Add(GlobalConvertedCitizenMoneyBuff);
            descriptors.Add(GlobalFaithBalancePassive);
            descriptors.Add(GlobalUnitsFaithstealPassive);
            descriptors.Add(GlobalBuildingsLongCapture);
            descriptors.Add(GlobalMonumentFaithRegenPassive);
            descriptors.Add(GlobalFaithStayAfterDeath);
            descriptors.Add(AscendentOneResistPassive);
            descriptors.Add(AscendentOneDetectionPassive);
            descriptors.Add(ProphetCombatBuff);
            descriptors.Add(UnlockAreaLoweringFaithAction);
            descriptors.Add(UnlockSacrificeNormalAction);
            descriptors.Add(UnlockMercyAction);
            descriptors.Add(UnlockSmashHitAction);
            descriptors.Add(UnlockAreaSmashHitAction);
            descriptors.Add(UnlockHealthForTemporaryDamageBoostAction);
            descriptors.Add(UnlockParalyzeGranadeThrowAction);
            descriptors.Add(UnlockGroupHealAction);
            descriptors.Add(UnlockGroupFuryAction);
            descriptors.Add(UnlockCharizmaBonusAction);
            descriptors.Add(UnlockGiveSuperFuryAction);
            descriptors.Add(UnlockConvertStandingAction);
            descriptors.Add(UnlockAttractCitizensToHQAction);
            descriptors.Add(UnlockSendPatrollingDroneAction);
            descriptors.Add(UnlockAreaConvertAction);
            descriptors.Add(UnlockSniperShootAction);
            descriptors.Add(UnlockBerserkAction);
            descriptors.Add(UnlockThrowNapalmGranadeAction);
            descriptors.Add(UnlockProtectUnitAction);
            descriptors.Add(UnlockAssassinateAction);
            descriptors.Add(UnlockCrucifiersWeaponChangeAction);
            descriptors.Add(UnlockStrengthInBloodAction);
            descriptors.Add(UnlockBrainTerminalOverloadAction);
            descriptors.Add(UnlockNanoCloakAction);
            descriptors.Add(UnlockDashAction);
            descriptors.Add(UnlockPromoteToBomberAction);
            descriptors.Add(UnlockPromoteToAgileFighterAction);
            descriptors.Add(UnlockPromoteToTankFighter);
            descriptors.Add(UnlockPromoteToShooterAction);
            descriptors.Add(UnlockPromoteToCrucifiedAction);
            descriptors.Add(UnlockPromoteToStealtherAction);
            descriptors.Add(GlobalDrugsBoostDogma);
            descriptors.Add(UnlockBoilingBlood);
            descriptors.Add(UnlockInsanity);
            descriptors.Add(UnlockGodsRay);
            descriptors.Add(UnlockProphetAura);
            descriptors.Add(Absolution);
            descriptors.Add(MoralChoiceKillFibbonaci);
            descriptors.Add(MoralChoiceSaveFibbonaci);
            descriptors.Add(MoralChoiceKillDealers);
            descriptors.Add(MoralChoiceSaveDealers);
            descriptors.Add(MoralChoiceKillHeretic);
            descriptors.Add(MoralChoiceSaveHeretic);
            descriptors.Add(MoralChoiceKillShereen);
            descriptors.Add(MoralChoiceSaveShereen);
            descriptors.Add(MoralChoiceResurrectInClones);
            descriptors.Add(MoralChoiceResurrectInPeople);
            descriptors.Add(BlankCreed);
            // The key comes from each descriptor's own dogmaType, not from the field it was read
            // from, so a descriptor assigned to the wrong field is still stored under the type it
            // declares.
            DescriptorsDictionary = descriptors.ToDictionary(descriptor => descriptor.dogmaType, descriptor => descriptor);
        }

        /// <summary>
        /// Takes the Dogma's dogmaType and defers to the inherited FindByType; a null dog throws
        /// NullReferenceException before any lookup.
        /// </summary>
        public DogmaDescriptor Find(Dogma dog)
        {
            var type = dog.dogmaType;
            return FindByType(type);
        }

        /// <summary>
        /// True only when the first descriptor in ListOfDescriptors that lists the action is not
        /// flagged isNotUsedInGame. Example: if descriptor A (flagged, lists X) comes before B
        /// (unflagged, lists X), the result for X is false, because only A is checked.
        /// </summary>
        internal bool IsUnlockingAction(ActionBase.PossibleActions actionType)
        {
            var actionUnlockingDogma = ActionUnlockingDogma(actionType);
            // The null check comes first, so the flag is read only when a match exists.
            return actionUnlockingDogma != null && !actionUnlockingDogma.isNotUsedInGame;
        }

        /// <summary>
        /// Linear scan that stops at the first descriptor listing the action and returns null when
        /// none does; its cost grows with the number of descriptors times the length of each list.
        /// </summary>
        private DogmaDescriptor ActionUnlockingDogma(ActionBase.PossibleActions actionType)
        {
            DogmaDescriptor a = null;
            foreach (var dogmaDescriptor in ListOfDescriptors)
            {
                // A null unlockingAction on any descriptor reached before a match makes this line
                // throw.
                if (dogmaDescriptor.unlockingAction.Contains(actionType))
                {
                    a = dogmaDescriptor;
                    break;
                }
            }
            return a;
        }
    }
}
