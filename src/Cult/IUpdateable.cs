namespace Cult
{
    /// <summary>
    /// Updated by its owner (PersonManager or PersonObject) instead of by its own Update.
    /// </summary>
    public interface IUpdateable
    {
        void CustomUpdate();
    }
}
