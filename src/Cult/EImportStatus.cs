namespace Cult
{
    /// <summary>
    /// Status of a sheet import.
    /// </summary>
    public enum EImportStatus
    {
        Inactive,
        InProgress,
        Finished,
        Error
    }
}
