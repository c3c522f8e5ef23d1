namespace Cult
{
    /// <summary>
    /// A source of damage: how much it deals and who is credited with the kill.
    /// </summary>
    public interface IAtackable
    {
        float getDmg();

        OnMapObject getKiller();
    }
}
