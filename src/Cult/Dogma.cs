/*
 * Defines dogmas, the upgrades a cult can unlock, and groups fifteen of them into three five-step
 * trees: combat, prophet and faith. A Dogma instance is built from a type by finding its
 * DogmaDescriptor and copying out the cost, unlocked actions and statistics. Static helpers answer
 * tree questions: which dogmas make up a creed, whether a dogma sits in a tree or at its base, and
 * which dogma comes before it, taken as the previous array element. GetCreedIfAllUnlocked combines
 * these with the local player's cult and the dogma manager to report a creed once every dogma of
 * that creed is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class Dogma
    {

        /// <summary>
        /// Only the three creed values lightBringers, hands and serpents and the fifteen tree
        /// members are used by the helpers below. Unity stores enum fields by integer value, so
        /// inserting or reordering members changes which dogma existing serialized data points to.
        /// </summary>
        public enum PossibleDogmas
        {
            cyberoccultism,
            neuroMisticism,
            cryptoCommandments,
            lightBringers,
            hands,
            serpents,
            brainImplant,
            AssaulterShieldPassive,
            GlobalUnitsLevelPassive,
            BomberBiggerExplosionPassive,
            GlobalUnitsRegenPassive,
            AssaulterSpeedBuff,
            DevoterEfficiencyBuff,
            PenitentHPBuff,
            PenitentSlowingPassive,
            PriestPopulationBuff,
            ProphetRessurectPassive,
            ProphetPopulationBuff,
            PriestStrengthBuff,
            ProphetLevelingBuff,
            GlobalUnfriendlyAreaPassive,
            ShooterVengeacePassive,
            UnlockInstantConvertAction,
            GlobalRandomConvertion,
            GlobalPlayerFaithBuff,
            DevoterCapacityBuff,
            HackerConvertingMachines,
            FighterCostDecrease,
            ProphetHPAuraPassive,
            GlobalUnitsFaithBuff,
            GlobalConvertedCitizenMoneyBuff,
            GlobalFaithBalancePassive,
            GlobalUnitsFaithstealPassive,
            GlobalBuildingsLongCapture,
            GlobalMonumentFaithRegenPassive,
            GlobalFaithStayAfterDeath,
            AscendentOneResistPassive,
            AscendentOneDetectionPassive,
            ProphetCombatBuff,
            UnlockAreaLoweringFaithAction, 
            UnlockSacrificeNormalAction,
            UnlockMercyAction,
            UnlockSmashHitAction,
            UnlockAreaSmashHitAction,
            UnlockHealthForTemporaryDamageBoostAction,
            UnlockParalyzeGranadeThrowAction,
            UnlockGroupHealAction,
            UnlockGroupFuryAction,
            UnlockCharizmaBonusAction,
            UnlockGiveSuperFuryAction,
            UnlockConvertStandingAction,
            UnlockAttractCitizensToHQAction,
            UnlockSendPatrollingDroneAction,
            UnlockAreaConvertAction,
            UnlockSniperShootAction,
            UnlockBerserkAction,
            UnlockThrowNapalmGranadeAction,
            UnlockProtectUnitAction,
            UnlockAssassinateAction,
            UnlockCrucifiersWeaponChangeAction,
            UnlockStrengthInBloodAction,
            UnlockBrainTerminalOverloadAction,
            UnlockNanoCloakAction,
            UnlockDashAction,
            UnlockPromoteToBomberAction,
            UnlockPromoteToAgileFighterAction,
            UnlockPromoteToTankFighter,
            UnlockPromoteToShooterAction,
            UnlockPromoteToCrucifiedAction,
            UnlockPromoteToStealtherAction,
            GlobalDrugsBoostDogma,
            UnlockBoilingBlood,
            UnlockInsanity,
            UnlockGodsRay,
            UnlockProphetAura,
            Absolution,
            MoralChoiceKillFibbonaci,
            MoralChoiceSaveFibbonaci,
            MoralChoiceKillDealers,
            MoralChoiceSaveDealers,
            MoralChoiceKillHeretic,
            MoralChoiceSaveHeretic,
            MoralChoiceKillShereen,
            MoralChoiceSaveShereen,
            MoralChoiceResurrectInClones,
            MoralChoiceResurrectInPeople,
            BlankCreed,
        }

        /// <summary>
        /// Each tree is ordered from base to last step: index 0 is the base checked by
        /// IsBaseOfTree, and each later entry's predecessor is the element before it.
        /// </summary>
        private static readonly PossibleDogmas[] _combatDogmas =
        {
            PossibleDogmas.brainImplant,
            PossibleDogmas.UnlockBoilingBlood,
            PossibleDogmas.UnlockSacrificeNormalAction,
            PossibleDogmas.GlobalDrugsBoostDogma,
            PossibleDogmas.UnlockInsanity,
        };

        /// <summary>
        /// The three tree arrays share no member, so a dogma belongs to at most one tree.
        /// </summary>
        private static readonly PossibleDogmas[] _prophetDogmas =
        {
            PossibleDogmas.ProphetPopulationBuff,
            PossibleDogmas.UnlockProphetAura,
            PossibleDogmas.GlobalUnitsRegenPassive,
            PossibleDogmas.ProphetCombatBuff,
            PossibleDogmas.UnlockGodsRay,
        };

        /// <summary>
        /// GetPreliminaryDogma searches this tree first, but with no overlap between trees the
        /// search order never changes its result.
        /// </summary>
        private static readonly PossibleDogmas[] _faithDogmas =
        {
            PossibleDogmas.GlobalUnitsFaithBuff,
            PossibleDogmas.UnlockMercyAction,
            PossibleDogmas.GlobalFaithStayAfterDeath,
            PossibleDogmas.Absolution,
            PossibleDogmas.UnlockGroupFuryAction,
        };

        public Dogma.PossibleDogmas dogmaType;
        public int faithCost;
        /// <summary>
        /// Filled with a new list copied from the descriptor's array; stays null if no descriptor
        /// is found.
        /// </summary>
        public List<ActionBase.PossibleActions> unlockingActions;
        public Statistics modifiedStatistics;
        /// <summary>
        /// Stays null when the descriptor is missing or marked hasNoTranslation.
        /// </summary>
        public string name;

        public Dogma()
        {
        }

        /// <summary>
        /// dogmaType is assigned before the lookup, which is handed this instance rather than the
        /// type itself.
        /// </summary>
        public Dogma(Dogma.PossibleDogmas type)
        {
            dogmaType = type;
            DogmaDescriptor dogma = GameFlowController.i.PrefabsManager.dogmaDescriptors.Find(this);

            // With no descriptor the error is logged and the object keeps only dogmaType:
            // unlockingActions and name stay null and faithCost stays zero.
            if (dogma == null)
            {
                Debug.LogError(this + "  - descriptor equals null");
                return;
            }

            unlockingActions = dogma.unlockingAction.ToList();
            modifiedStatistics = dogma.upgradeStatistics;
            // FaithCost is resolved on the descriptor, which picks the skirmish or campaign value
            // on its first read.
            faithCost = dogma.FaithCost;

            if (!dogma.hasNoTranslation)
            {
                Debug.Log(string.Format("Dogma: {0}", type));
                name = dogma.DisplayedName;
            }
        }

        /// <summary>
        /// Each handled creed maps to two of the three trees, five dogmas each, so the list holds
        /// ten entries; for example hands yields the prophet dogmas followed by the combat dogmas.
        /// Any other value returns an empty list.
        /// </summary>
        public static List<PossibleDogmas> GetDogmasOfCreed(Dogma.PossibleDogmas creed)
        {
            List<PossibleDogmas> dogmasOfCreed = new List<PossibleDogmas>();

            switch (creed)
            {
                case PossibleDogmas.lightBringers:
                    dogmasOfCreed.AddRange(_faithDogmas);
                    dogmasOfCreed.AddRange(_prophetDogmas);
                    break;

                case PossibleDogmas.hands:
                    dogmasOfCreed.AddRange(_prophetDogmas);
                    dogmasOfCreed.AddRange(_combatDogmas);
                    break;

                case PossibleDogmas.serpents:
                    dogmasOfCreed.AddRange(_combatDogmas);
                    dogmasOfCreed.AddRange(_faithDogmas);
                    break;
            }

            return dogmasOfCreed;
        }

        /// <summary>
        /// Returns the local cult's creed only when every dogma of that creed is unlocked,
        /// otherwise null. For a creed outside the three handled values the list is empty, the loop
        /// never runs and the creed itself is returned.
        /// </summary>
        internal static PossibleDogmas? GetCreedIfAllUnlocked()
        {
            Cult localCult = CGC.i.PlayersControler.localPlayer.Cult;
            DogmaManager dogmaManager = CGC.i.dogmaController.DogmaManager;
            Dogma.PossibleDogmas cultCreedDogma = localCult.creed;
            List<PossibleDogmas> dogmasOfCreed = GetDogmasOfCreed(cultCreedDogma);

            foreach (PossibleDogmas dogma in dogmasOfCreed)
            {
                // Returns at the first locked dogma; the remaining ones are not checked.
                if (!dogmaManager.IsDogmaUnlocked(dogma))
                {
                    return null;
                }
            }

            return cultCreedDogma;
        }

        /// <summary>
        /// True when the dogma appears in any of the three trees.
        /// </summary>
        internal static bool IsDogmaFromTree(Dogma.PossibleDogmas dogmaType)
        {
            return IsCombatDogma(dogmaType) || IsProphetDogma(dogmaType) || IsFaithDogma(dogmaType);
        }

        internal static bool IsCombatDogma(Dogma.PossibleDogmas dogmaType)
        {
            return IsTreeDogma(_combatDogmas, dogmaType);
        }

        internal static bool IsProphetDogma(Dogma.PossibleDogmas dogmaType)
        {
            return IsTreeDogma(_prophetDogmas, dogmaType);
        }

        internal static bool IsFaithDogma(Dogma.PossibleDogmas dogmaType)
        {
            return IsTreeDogma(_faithDogmas, dogmaType);
        }

        private static bool IsTreeDogma(PossibleDogmas[] tree, Dogma.PossibleDogmas dogmaType)
        {
            // Linear scan over the five entries of the tree.
            return tree.Any(possibleDogma => possibleDogma == dogmaType);
        }

        /// <summary>
        /// Returns the element just before the dogma in the tree. The loop starts at 1, so the base
        /// at index 0 and any dogma not in the tree both give null. Example: UnlockGodsRay sits at
        /// prophet index 4, so ProphetCombatBuff is returned.
        /// </summary>
        private static Dogma.PossibleDogmas? GetPreliminaryDogmaInTree(PossibleDogmas[] tree,
            PossibleDogmas dogma)
        {
            for (int i = 1; i < tree.Length; ++i)
            {
                if (tree[i] == dogma)
                {
                    return tree[i - 1];
                }
            }

            return null;
        }

        /// <summary>
        /// Tries the faith, combat and prophet trees in turn and returns the first predecessor
        /// found; null for a tree base or for a dogma outside all trees, such as cyberoccultism.
        /// </summary>
        public static Dogma.PossibleDogmas? GetPreliminaryDogma(Dogma.PossibleDogmas dogma)
        {
            Dogma.PossibleDogmas? faithDogma = GetPreliminaryDogmaInTree(_faithDogmas, dogma);

            if (faithDogma != null)
            {
                return faithDogma;
            }

            Dogma.PossibleDogmas? combatDogma = GetPreliminaryDogmaInTree(_combatDogmas, dogma);

            if (combatDogma != null)
            {
                return combatDogma;
            }

            Dogma.PossibleDogmas? prophetDogma = GetPreliminaryDogmaInTree(_prophetDogmas, dogma);

            if (prophetDogma != null)
            {
                return prophetDogma;
            }

            return null;
        }

        /// <summary>
        /// Compares against index 0 of each tree, so only brainImplant, GlobalUnitsFaithBuff and
        /// ProphetPopulationBuff return true.
        /// </summary>
        public static bool IsBaseOfTree(Dogma.PossibleDogmas dogma)
        {
            return _combatDogmas[0] == dogma || _faithDogmas[0] == dogma || _prophetDogmas[0] == dogma;
        }

        /// <summary>
        /// This text is also what the constructor's error log prints.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Dogma: {0}", dogmaType);
        }
    }
}
