/*
 * Guards a place the way GuardPlaceStrategy does, but never picks targets on its own, because
 * IsAutoTargeting is always false.
 */
namespace Cult
{
    public class SelfDefenceStrategy : GuardPlaceStrategy
    {
        public SelfDefenceStrategy(Person person = null) : base(person)
        {
        }

        public override PossibleStrategies StrategyType => PossibleStrategies.SelfDefenceStrategy;
        internal override bool IsAutoTargeting
        {
            get { return false; }
        }
    }
}
