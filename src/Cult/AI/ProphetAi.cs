/*
 * Scorers and actions that manage the computer player's prophet. Two scorers test whether the
 * prophet is dead and whether it is ready for resurrection. The actions move the prophet between
 * AI squads. ProphetJoinBestSquad joins the squad GetBest picks, but only if that squad clears a
 * score threshold. ProphetJoinSoloSquad moves it into the player's solo prophet squad,
 * ProphetLeaveSquad drops it from its squad, and BanProphetSoloSquad bans the solo squad for a set
 * duration.
 */
using UnityEngine;
using System.Linq;
using Apex.AI;
using Apex.Utilities;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsAiProphetDead : ContextualScorerBase
    {
        [ApexSerialization]
        private bool _not = false;

        public override float Score(IAIContext context)
        {
            ComputerPlayerContext computerPlayerContext = (ComputerPlayerContext)context;
            ComputerPlayer computerPlayer = computerPlayerContext.ComputerPlayer;
            if (computerPlayer.Cult.MyProphet.IsDead())
                return _not ? 0f : score;
            return _not ? score : 0f;
        }
    }

    public class IsProphetReadyForResurrection : ContextualScorerBase
    {
        [ApexSerialization]
        private bool _not = false;

        public override float Score(IAIContext context)
        {
            NonHumanPlayerContext computerPlayerContext = (NonHumanPlayerContext)context;
            ComputerPlayer computerPlayer = computerPlayerContext.ComputerPlayer;
            if (computerPlayer.IsProphetReadyForResurrection)
                return _not ? 0f : score;
            return _not ? score : 0f;
        }
    }

    public class ProphetJoinBestSquad : ActionWithOptions<AiSquad>
    {
        [ApexSerialization]
        private float _threshold;
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext computerPlayerContext = (NonHumanPlayerContext)context;
            ComputerPlayer computerPlayer = computerPlayerContext.ComputerPlayer;
            AiSquads squads = computerPlayer.aiSquads;
            // This action's GetBest is passed to the squad collection as a delegate, together with
            // the context.
            var bestSquad = squads.ExecuteGetBest(GetBest, computerPlayerContext);
            var prophet = computerPlayer.Cult.MyProphet;
            var prophetAiSquad = prophet.myAiSquad;
            // A squad is joined only if one was returned and its summed score clears the
            // threshold. Otherwise the prophet just leaves its current squad.
            if (bestSquad != null && HasEnoughScore(context, bestSquad)) 
            {
                // If the prophet is already in the best squad, nothing changes; it is not removed
                // and re-added.
                if (prophetAiSquad != bestSquad)
                {
                    TryRemoveFromSquad(prophet, prophetAiSquad);
                    bestSquad.TryToAdd(prophet);
                }
            }
            else {
                TryRemoveFromSquad(prophet, prophetAiSquad);
            }
            
        }

        private bool HasEnoughScore(IAIContext context, AiSquad bestSquad)
        {
            // Sums every attached scorer's score for the chosen squad, computing them again. For
            // example, scores 20 and 15 with _threshold 30 total 35 and pass, while a total
            // exactly equal to the threshold fails.
            var score = scorers.Sum(scorer => 
            {
                return scorer.Score(context, bestSquad);
            });
            return score > _threshold;
        }

        private void TryRemoveFromSquad(PersonObject prophet, AiSquad prophetAiSquad)
        {
            if (prophetAiSquad != null)
            {
                prophetAiSquad.TryToRemove(prophet);
            }
        }
    }

    public class ProphetJoinSoloSquad : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext computerPlayerContext = (NonHumanPlayerContext)context;
            ComputerPlayer computerPlayer = computerPlayerContext.ComputerPlayer;
            var prophet = computerPlayer.prophet;
            var prophetAiSquad = prophet.myAiSquad;
            // Nothing happens if the prophet is already in the solo squad. Otherwise it leaves any
            // current squad first, then is added to the solo squad.
            if (prophetAiSquad != computerPlayer.SoloProphetSquad)
            {
                if (prophetAiSquad != null)
                    prophetAiSquad.TryToRemove(prophet);
                computerPlayer.AddToSoloProphetSquad(prophet);
            }
        }
    }

    public class ProphetLeaveSquad : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext computerPlayerContext = (NonHumanPlayerContext)context;
            ComputerPlayer computerPlayer = computerPlayerContext.ComputerPlayer;
            var prophet = computerPlayer.prophet;
            var prophetAiSquad = prophet.myAiSquad;
            if (prophetAiSquad != null)
            {
                prophetAiSquad.TryToRemove(prophet);
            }
        }
    }

    public class BanProphetSoloSquad : Apex.AI.ActionBase
    {
        [ApexSerialization]
        private float _banDuration;
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext computerPlayerContext = (NonHumanPlayerContext)context;
            ComputerPlayer computerPlayer = computerPlayerContext.ComputerPlayer;
            computerPlayer.BanSoloProphetSquadFor(_banDuration);
        }
    }
}
