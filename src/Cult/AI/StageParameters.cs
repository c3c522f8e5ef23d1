/*
 * Per-game-stage faith buffer percentages, filled for each game state by AiScenario's sheet
 * loader.
 */
using System;

namespace Cult.AI
{
    [Serializable]
    public class StageParameters
    {
        public int economyUnitConstructingFaithBufferPercent;
        public int skillUnitFaithBufferPercent;
        public int fightingUnitConstructingFaithBufferPercent;
        public int skillCultFaithBufferPercent;
        public int unlockFaithBufferPercent;
        public int economyUpgradeFaithBufferPercent;
    }
}
