/*
 * An area skill that, when the base execution succeeds, plays the smash sound and hands the attack
 * to a DroneSmashHitActionState. It reports scaleOfAction as the action's duration.
 */
namespace Cult
{   
    public class SmashHitAction : AreaSkillAction
    {
        private ActionStatistics _actionStatistics;
        
        public SmashHitAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType, 0)
        {
        }
        
        protected override ActionStatistics ActionStatistics
        {
            get
            {
                // Built on first read and then cached, so later changes to scaleOfAction are not
                // reflected.
                if (_actionStatistics == null)
                {
                    var durationTime = new StatData(scaleOfAction, StatData.EModifier.None);
                    _actionStatistics = new ActionStatistics(null, durationTime);
                }
                return _actionStatistics;
            }
        }

        public override bool TryToExecute()
        {
            // Calls the base overload with false instead of the parameterless base TryToExecute.
            if(TryToExecute(false))
            {
                AudioController.AudioSfxProphetDroneSmashHit(ActingOnMapObject.transform.position);
                // The state machine state carries out the hit; this method only starts it.
                ActingPersonObject.StateMachine.ChangeState(new DroneSmashHitActionState(this));
                UnActivateAction(false);
                return true;
            }
            return false;
        }
    }
}
