namespace Cult
{
    /// <summary>
    /// Build type, read by name from StreamingAssets; default (Development) is the developers' build.
    /// </summary>
    [System.Flags]
    public enum EBuildType
    {
        Development = 0,
        Client = 1 << 0,
        ShowcaseBuild = 1 << 1,
        ProductionBuild = 1 << 2,
        SkirmishOnlyBuild = 1 << 3
    }
}
