namespace Cult
{
    /// <summary>
    /// Build type, read by name from StreamingAssets; default (Development) is the developers' build.
    /// Each value is the bit an ObjectDisabler's mask sets for it.
    /// </summary>
    public enum EBuildType
    {
        Development = 0,
        Client = 1,
        ShowcaseBuild = 2,
        ProductionBuild = 3,
        SkirmishOnlyBuild = 4
    }
}
