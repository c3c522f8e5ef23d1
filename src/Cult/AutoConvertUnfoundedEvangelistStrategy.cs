namespace Cult
{
    /// <summary>
    /// Default strategy of a converter with auto-convert on but too little faith
    /// (Convert.DefaultStrategyType): seeks like SeekingStrategy without aggressive preaching, so
    /// Convert picks no other units than the auto-convert ones (neutral civilians, which cost no
    /// faith, and furious aggressive civilians).
    /// </summary>
    public class AutoConvertUnfoundedEvangelistStrategy : SeekingStrategy
    {
        public AutoConvertUnfoundedEvangelistStrategy(Person person)
            : base(person)
        {
        }

        public override PossibleStrategies StrategyType => PossibleStrategies.AutoConvertUnfoundedEvangelistStrategy;
    }
}
