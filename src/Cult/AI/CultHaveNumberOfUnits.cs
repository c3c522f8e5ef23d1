/*
 * Scores an Apex AI option by whether a player has at least requestedCount units of unitType,
 * optionally adding the units of that type the computer player is currently promoting. The checked
 * player is the context's computer player or, with oppositePlayer set, the player
 * GetOppositePlayer returns for it. The not flag swaps which outcome yields score and which yields
 * zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class CultHaveNumberOfUnits : ContextualScorerBase
    {
        [ApexSerialization]
        public EPersonType unitType;

        [ApexSerialization]
        public int requestedCount;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Opposite Player", "Set to true to check values for the enemy of the AI")]
        public bool oppositePlayer;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Inverse.")]
        public bool not;

        [ApexSerialization]
        private bool _includePromotingUnits;

        public override float Score(IAIContext context)
        {
            var pContext = (NonHumanPlayerContext)context;
            Player player = pContext.ComputerPlayer;
            if (oppositePlayer)
            {
                player = CGC.i.PlayersControler.GetOppositePlayer(player);
            }

            var listOfUnitsOfType = player.GetListOfUnitsOfType(unitType);
            var computerPlayer = player as ComputerPlayer;
            int promotingCount = 0;
            // Promoting units are added only when the checked player is a ComputerPlayer; for any
            // other player the count is just the existing units.
            if (_includePromotingUnits && computerPlayer != null)
            {
                promotingCount = computerPlayer.PromotingCount(unitType);
            }

            var count = listOfUnitsOfType.Count + promotingCount;

            // Example: 2 existing units plus 1 promoting against requestedCount 3 reaches the
            // threshold, so score is returned unless not is set.
            if (count >= requestedCount)
            {
                return not ? 0.0f : score;
            }

            return not ? score : 0.0f;
        }
    }
}
