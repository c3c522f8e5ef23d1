namespace Cult
{
    /// <summary>
    /// Default strategy of an aggressive civilian (heretic, dealer) whose interaction is Fight, e.g.
    /// after a reset to defaults. What set it apart from AggressiveCivilianStrategy is not
    /// recoverable, so it behaves like it (auto-targets only while furious, heals when calm and
    /// idle) and differs only in StrategyType.
    /// </summary>
    public class AggressivePrayerStrategy : AggressiveCivilianStrategy
    {
        public AggressivePrayerStrategy(Person person)
            : base(person)
        {
            StrategyName = "AggressivePrayerStrategy";
        }

        public override PossibleStrategies StrategyType => PossibleStrategies.AggressivePrayerStrategy;
    }
}
