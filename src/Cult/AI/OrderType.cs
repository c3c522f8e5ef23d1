namespace Cult.AI
{
    /// <summary>
    /// Orders given to units and squads, tested as bits. Any matches every order except None.
    /// </summary>
    [System.Flags]
    public enum OrderType
    {
        None = 0,
        Conquer = 1 << 0,
        RetreatToBase = 1 << 1,
        Earn = 1 << 2,
        Pray = 1 << 3,
        Convert = 1 << 4,
        AutoCastOn = 1 << 5,
        Default = 1 << 6,
        AutoConvert = 1 << 7,
        AttackPoint = 1 << 8,
        FrontalAttack = 1 << 9,
        Any = ~0
    }
}
