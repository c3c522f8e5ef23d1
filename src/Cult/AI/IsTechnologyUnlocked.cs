/*
 * Scores an action type by whether the context's cult meets both unlock conditions its descriptor
 * declares: owning the building that unlocks it and having bought the technology. A condition the
 * descriptor does not require counts as met. Score copies the descriptor's two flags into fields
 * before calling the two check methods that read them, so those checks are meaningful only inside
 * a Score call.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsTechnologyUnlocked : ContextualScorerBase
    {
        [ApexSerialization] private ActionBase.PossibleActions _actionType;
        
        [ApexSerialization] private bool _not;
        
        private NonHumanPlayerContext _nonHumanPlayerContext;
        private PrefabsManager _prefabsManager;
        
        /// <summary>
        /// Fetched from GameFlowController once, on first use, and reused afterwards.
        /// </summary>
        private PrefabsManager PrefabsManager
        {
            get
            {
                if (_prefabsManager == null)
                {
                    _prefabsManager = GameFlowController.i.PrefabsManager;
                }
                return _prefabsManager;
            }
        }

        public override float Score(IAIContext context)
        {
            _nonHumanPlayerContext = (NonHumanPlayerContext)context;
            
            ActionDescriptor actionDescriptor = PrefabsManager.actionDescriptors.FindByType(_actionType);

            // These fields must be set before the checks below run, because IsBuildingConquered
            // and TechnologyUnlocked read them.
            _isUnlockedFromBuilding = actionDescriptor.IsUnlockedFromBuilding;
            _isUnlockedByBuyingTechnology = actionDescriptor.IsUnlockedByBuyingTechnology;
            
            // The && short-circuits, so the technology check is skipped when the building check
            // already fails.
            var technologyUnlocked = IsBuildingConquered() && TechnologyUnlocked();
            if (technologyUnlocked)
            {
                return _not ? 0f : score;
            }
            else
            {
                return _not ? score : 0f;
            }
        }

        private bool _isUnlockedFromBuilding;
        private bool IsBuildingConquered()
        {
            return !_isUnlockedFromBuilding || _nonHumanPlayerContext.Cult.OwnsBuildingUnlockingTechnology(_actionType);
        }

        private bool _isUnlockedByBuyingTechnology;
        private bool TechnologyUnlocked()
        {
            return !_isUnlockedByBuyingTechnology || _nonHumanPlayerContext.Cult.IsTechnologyUnlocked(_actionType);
        }
    }
}
