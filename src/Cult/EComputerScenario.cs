namespace Cult
{
    /// <summary>
    /// Computer player scenario; parsed by name from the scenario sheets.
    /// </summary>
    public enum EComputerScenario
    {
        Random,
        Conquer,
        Defensive,
        Harass,
        Aggressive
    }
}
