namespace Cult
{
    /// <summary>
    /// Loads a unit from a save of one save-format version.
    /// </summary>
    public interface IPersonLoader
    {
        void Load(ES3File reader, PersonObject unit);
    }
}
