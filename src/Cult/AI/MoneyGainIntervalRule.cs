/*
 * Fires AiHasLessMoneyIncome when the AI's money gain has grown less than the opponent's since the
 * last SaveState, allowing for the threshold. SaveState snapshots both gains, and CheckCondition
 * compares the changes against that snapshot.
 */
using System.Runtime.CompilerServices;

namespace Cult.AI
{
    class MoneyGainIntervalRule : IntervalRule
    {
        int _lastAiIncome;
        int _lastOpponentIncome;
        private readonly ComputerPlayer _computerPlayer;

        public MoneyGainIntervalRule(ComputerPlayer computerPlayer)
            : base(EAIRule.AiHasLessMoneyIncome)
        {
            _computerPlayer = computerPlayer;
        }

        protected override void SaveState()
        {
            _lastAiIncome = _computerPlayer.Cult.MoneyGain;
            _lastOpponentIncome = _computerPlayer.OppositePlayer.Cult.MoneyGain;
        }

        protected override bool CheckCondition()
        {
            // For example, if the AI's gain went from 10 to 14 (+4) and the opponent's from 10 to
            // 20 (+10), then with threshold 0 the check is 4 < 10, and the rule fires.
            var aiIncomeDifference = _computerPlayer.Cult.MoneyGain - _lastAiIncome;
            var oponentIncomeDifference = _computerPlayer.OppositePlayer.Cult.MoneyGain - _lastOpponentIncome;
            var playerIncomeDifference = aiIncomeDifference - oponentIncomeDifference;
            SaveValueForDebug(playerIncomeDifference);
            return aiIncomeDifference < oponentIncomeDifference + threshold;
        }

        /// <summary>
        /// Stores the AI change minus the opponent change on PlayersControler, and only when this
        /// AI is not local.
        /// </summary>
        private void SaveValueForDebug(int playerIncomeDifference)
        {
            if (!_computerPlayer.IsLocal)
            {
                CGC.i.PlayersControler.moneyIncomeSecondMinusFirstPlayerInInterval = playerIncomeDifference;
            }
        }
    }
}
