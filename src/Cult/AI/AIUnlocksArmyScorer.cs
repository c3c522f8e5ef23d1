/*
 * Gives an army plan a fixed score, but returns 0 as soon as any person type in the merged squad
 * request needs an upgrading action that is currently locked.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class AIUnlocksArmyScorer : OptionScorerBase<AIArmy>
    {
        [ApexSerialization]
        public float score = 1000f;

        public AIUnlocksArmyScorer()
        {
        }

        public override float Score(IAIContext context, AIArmy aiArmy)
        {
            var aiContext = ((NonHumanPlayerContext) context);
            var squadRequest = aiArmy.CashedSimplifiedSquadRequest;
            foreach (var r in squadRequest.unitRequests)
            {
                var action = ActionCreation(aiContext, r.personType);
                // Person types with no upgrading action give null here and never block the score.
                if (action != null && action.IsLocked)
                {
                    return 0f;
                }
            }

            return score;
        }

        /// <summary>
        /// Looks up the action that produces the person type and builds an instance so its IsLocked
        /// state can be checked. When the context is a PersonContext, that person's object is
        /// passed to the factory.
        /// </summary>
        private ActionBase ActionCreation(NonHumanPlayerContext context, EPersonType personType)
        {
            var actionType = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors
                .GetUpgradingAction(personType);
            if (actionType == null)
            {
                return null;
            }

            return context is PersonContext context1
                ? ActionBase.ActionFactory(actionType.Value, context1.personObject)
                : ActionBase.ActionFactory(actionType.Value);
        }
    }
}
