/*
 * Kinds of setting option control; Value is 0, so it is the default for unset fields.
 */
namespace Cult
{
    public enum ESettingOptionType
    {
        Value,
        Toggle,
        Resolution,
        Sides,
        Map,
        Creed,
        AiScenario,
        Difficulty,
        AutoSaveInterval,
        Bars,
        Quality,
        Shadows,
        VerticalSync,
        AntiAliasing,
        Fullscreen
    }
}
