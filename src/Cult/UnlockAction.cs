/*
 * Action that unlocks a technology for the acting object's cult. The technology type is read from
 * the descriptor at construction, and the parameterless constructor leaves it at its default. Once
 * the technology is unlocked, the action is hidden and treated as locked by default.
 */
namespace Cult
{
    public class UnlockAction : ActionBase 
    {
        protected readonly PossibleActions _unlockingActionType;
        protected StatisticsData _statisticsData;

        public UnlockAction()
        {
        }

        public UnlockAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject, actionType)
        {
            _unlockingActionType = descriptor.unlockingActionType;
        }

        internal override StatisticsData StatisticsData
        {
            // Statistics come straight from the descriptor rather than being built here.
            get { return descriptor.StatisticsData; }
        }

        public override bool TryToExecute()
        {
            var isExecuted = false;
            if (base.TryToExecute())
            {
                ActingOnMapObject.Cult.UnlockTechnologyFromAction(_unlockingActionType);
                // The unlock sound plays only when the acting object belongs to the local player's
                // faction.
                if(_actingOnMapObject.IsLocalPlayerFaction)AudioController.AudioSfxUnlockSkill();
                isExecuted = true;
            }
            return isExecuted;
        }

        internal override bool IsVisible
        {
            get
            {
                // Hidden once the cult already has the technology, so it cannot be bought twice.
                return base.IsVisible && !ActingOnMapObject.Cult.IsTechnologyUnlocked(_unlockingActionType);
            }
        }

        protected override bool IsLockedByDefault
        {
            get
            {
                return base.IsLockedByDefault || ActingOnMapObject.Cult.IsTechnologyUnlocked(_unlockingActionType);
            }
        }
    }
}
