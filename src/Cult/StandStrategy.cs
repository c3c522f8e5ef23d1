/*
 * Keeps the person still at the spot where the strategy was created. It accepts only targets
 * already within the person's range and does not approach targets out of line of sight.
 */
namespace Cult
{
    public class StandStrategy : Strategy
    {
        public StandStrategy() : this(null)
        {
        }

        public StandStrategy(Person person = null) : base(person)
        {
            StrategyName = "StandStrategy";
            // The parameterless constructor passes null and skips this setup.
            if (person != null)
            {
                ReferencePoint = _person.pObj.Position;
                person.MovementCommander.Stop();
            }
        }
        public override bool ApproachTargetOutOfLineOfSight => false;
        public override PossibleStrategies StrategyType => PossibleStrategies.StandStrategy;
        internal override OnMapObject ValidateTarget(OnMapObject newTarget)
        {
            if (newTarget != null && _person.pObj.IsObjectInRange(newTarget))
            {
                return newTarget;
            }
            return null;
        }
    }
}
