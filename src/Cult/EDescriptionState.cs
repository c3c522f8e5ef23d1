namespace Cult
{
    /// <summary>
    /// Detail-panel state; Available must stay first (0), any other state makes the label blink.
    /// </summary>
    public enum EDescriptionState
    {
        Available,
        InsufficientMoney,
        InsufficientFunds,
        InsufficientFaith,
        OnCooldown,
        Blocked
    }
}
