namespace Cult
{
    /// <summary>
    /// Animator parameter names of the citizens' special idles; values run 0..N-1.
    /// </summary>
    public enum ECitizensSpecialIdle
    {
        Pissing
    }
}
