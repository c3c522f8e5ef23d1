namespace Cult
{
    /// <summary>
    /// Default strategy of a converter with auto-convert on and enough faith (Convert.DefaultStrategyType):
    /// seeks targets like SeekingStrategy, which the AutoConvert toggle itself sets, and preaches
    /// aggressively, so Convert also accepts non-allied units that cost faith, not only neutral
    /// civilians.
    /// </summary>
    public class AutoConvertEvangelistStrategy : SeekingStrategy
    {
        public AutoConvertEvangelistStrategy(Person person)
            : base(person)
        {
        }

        public override PossibleStrategies StrategyType => PossibleStrategies.AutoConvertEvangelistStrategy;

        public override bool IsAgressivePreaching => true;
    }
}
