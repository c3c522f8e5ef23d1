namespace Cult.AI
{
    /// <summary>
    /// Buckets of the computer player's economy scores.
    /// </summary>
    public enum EEconomySpending
    {
        Units,
        UnitSkills,
        Resources,
        Dogmas
    }
}
