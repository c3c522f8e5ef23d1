/*
 * Reports AiHasLessFaithIncome when, over one check interval, the AI's FaithGain grew by less than
 * the opposing player's growth plus the configured threshold.
 */
namespace Cult.AI
{
    internal class FaithGainIntervalRule : IntervalRule
    {
        private int _lastAiIncome;
        private int _lastOpponentIncome;
        private readonly ComputerPlayer _computerPlayer;

        public FaithGainIntervalRule(ComputerPlayer computerPlayer) : base(EAIRule.AiHasLessFaithIncome)
        {
            _computerPlayer = computerPlayer;
        }

        /// <summary>
        /// Snapshots both players' FaithGain after each check. Before the first check the snapshots
        /// are 0, so the first comparison uses the full values.
        /// </summary>
        protected override void SaveState()
        {
            _lastAiIncome = _computerPlayer.Cult.FaithGain;
            var opponent = _computerPlayer.OppositePlayer;
            _lastOpponentIncome = opponent.Cult.FaithGain;
        }

        protected override bool CheckCondition()
        {
            var income = _computerPlayer.Cult.FaithGain;
            var aiGain = income - _lastAiIncome;
            var opponent = _computerPlayer.OppositePlayer;
            var opponentIncome = opponent.Cult.FaithGain;
            var opponentGain = opponentIncome - _lastOpponentIncome;
            var playerGainDifference = aiGain - opponentGain;
            SaveValueForDebug(playerGainDifference);
            // Example: AI 10 to 14 (+4), opponent 10 to 20 (+10), threshold 2: 4 < 12, so true.
            return aiGain < opponentGain + threshold;
        }

        private static void SaveValueForDebug(int playerGainDifference)
        {
            CGC.i.PlayersControler.faithIncomeSecondMinusFirstPlayerInInterval = playerGainDifference;
        }
    }
}
