/*
 * Names the conditions the computer player reacts to: comparisons of the AI with the player,
 * resource caps and limits, and events such as captures, unlocks and kills.
 */
namespace Cult.AI
{
    /// <summary>
    /// Ids of the computer player's interval, event and frequency rules; the rule sheets name them.
    /// </summary>
    public enum EAIRule
    {
        NoActionShouldBeUnlocked,
        NoEconomyUpgradeCanBeMade,
        AiHasLessMoneyIncome,
        AiHasLessFaithIncome,
        AiCantAffordDogma,
        AiControlsMoreSeraphs,
        PlayerControlsMoreSeraphs,
        AiControlsMoreSpecialBuildings,
        PlayerControlsMoreSpecialBuildings,
        AiHasMoreSkills,
        PlayerHasMoreSkills,
        AiHasMoreUnits,
        PlayerHasMoreUnits,
        AiHasMoreDogmas,
        PlayerHasMoreDogmas,
        /// <summary>
        /// Engagement and NoEngagement are a pair of opposite conditions.
        /// </summary>
        Engagement,
        NoEngagement,
        AiConqueredMostSectors,
        AiHasHugeForceAdvantage,
        PlayerHaveLotsOfForceOnAiTerrain,
        PlayerHaveLotsOfForceOnPlayerTerrain,
        AiIsNearPopulationLimit,
        AiHasLotsOfFaith,
        AiHasLotsOfCrypto,
        PlayerDoesntLeaveFaithBuffer,
        CryptoCapReached,
        FaithCapReached,
        /// <summary>
        /// From here on the members name events (buildings taken, lost or upgraded, unlocks,
        /// promotions, kills) rather than standing comparisons.
        /// </summary>
        AiCapturedBuilding,
        AiLostBuilding,
        AiUpgradedBuilding,
        AiUnlockedSkill,
        AiUnlockedDogma,
        AiPromotedFightingUnit,
        AiProphetHasBeenKilled,
        PlayerProphetHasBeenKilled,
        AiUnitHasBeenKilled,
        AiResourcerHasBeenKilled,
        PlayerUnitHasBeenKilled
    }
}
