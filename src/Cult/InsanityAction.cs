/*
 * Area skill that shows particles only on non-robotic units. On execution it plays a sound at the
 * actor, puts the actor into InsanityActionState and deactivates itself.
 */
namespace Cult
{
    public class InsanityAction : AreaSkillAction
    {
        public InsanityAction()
        {
            _shouldShowParticles = unit => !unit.isRobotic;
        }

        public InsanityAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
            _shouldShowParticles = unit => !unit.isRobotic;
        }

        internal override StatisticsData StatisticsData
        {
            get
            {
                // Built on the first read from durationTime, scaleOfAction and activationDistance,
                // then reused, so later changes to those fields do not show in the returned data.
                if (_statisticsData == null)
                {
                    StatData durationData = new StatData(durationTime);
                    StatData scaleData = new StatData(scaleOfAction);
                    ActionStatistics actionStatistics = new ActionStatistics(durationData, scaleData);

                    StatData rangeData = new StatData(activationDistance);
                    _statisticsData = new StatisticsData(actionStatistics) {Range = rangeData};
                }

                return _statisticsData;
            }
        }

        private StatisticsData _statisticsData;

        public override bool TryToExecute()
        {
            // Calls the base overload with false rather than the parameterless base method, and
            // plays the sound only if that call succeeds.
            if (TryToExecute(false))
            {
                AudioController.AudioSfxProphetInsanity(ActingPersonObject.Position);
                ActingPersonObject.StateMachine.ChangeState(new InsanityActionState(this));
                UnActivateAction();
                return true;
            }

            return false;
        }
    }
}
