/*
 * Apex action that gives a squad its next specialization. If the player has no squads, it only
 * creates one. Otherwise it picks the best squad with the option scorers and assigns the next
 * specialization when the squad's summed score passes the threshold.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class SetSquadSpecialization : ActionWithOptions<AiSquad>
    {
        [ApexSerialization]
        private int _threshold;
        
        public SetSquadSpecialization()
        {
        }

        public override void Execute(IAIContext context)
        {
            var aiContext = (NonHumanPlayerContext) context;
            var computerPlayer = aiContext.ComputerPlayer;
            if (computerPlayer.aiSquads.HasNoSquads)
            {
                // A new squad is not specialized in this call; that can only happen on a later
                // run.
                computerPlayer.AddNewAiSquad();
                return;
            }
            
            var result = computerPlayer.aiSquads.ExecuteGetBest(GetBest, (NonHumanPlayerContext) aiContext);
            var score = 0f;
            if (result != null)
            {
                // The scorers are summed again for the chosen squad; for example, scores of 40 and
                // 30 with a threshold of 50 give 70, so a specialization is assigned.
                foreach (var scorer in scorers)
                {
                    score += scorer.Score(aiContext, result);
                }

                if (score > _threshold)
                {
                    var specialization = computerPlayer.NextSquadSpecialization();
                    result.ChooseSquadSpecialization(specialization);
                }
            }
        }
    }
}
