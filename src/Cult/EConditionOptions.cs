namespace Cult
{
    /// <summary>
    /// Filter: Disabled ignores the condition, True requires it, False requires its absence.
    /// </summary>
    public enum EConditionOptions
    {
        Disabled,
        True,
        False
    }
}
