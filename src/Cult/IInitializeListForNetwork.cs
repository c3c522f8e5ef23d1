namespace Cult
{
    /// <summary>
    /// A component that NetworkSceneLauncher initializes on the server and waits for.
    /// </summary>
    public interface IInitializeListForNetwork
    {
        void initialize();

        bool ready();
    }
}
