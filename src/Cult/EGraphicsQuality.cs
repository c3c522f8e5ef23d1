namespace Cult
{
    /// <summary>
    /// Overall quality preset: the engine quality levels, then Custom for individually set values.
    /// </summary>
    public enum EGraphicsQuality
    {
        Low,
        Medium,
        High,
        VeryHigh,
        Ultra,
        Custom
    }
}
