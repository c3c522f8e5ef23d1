namespace Cult
{
    /// <summary>
    /// Group values passed to Server.Instantiate.
    /// </summary>
    public static class eCGCNetworkedCreation
    {
        public const byte DontCreate = 0;
    }
}
