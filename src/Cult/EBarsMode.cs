namespace Cult
{
    /// <summary>
    /// Unit bars display setting; the values are the setting's options.
    /// </summary>
    public enum EBarsMode
    {
        Intervals,
        Enabled,
        Disabled
    }
}
