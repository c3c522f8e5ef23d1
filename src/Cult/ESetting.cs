/*
 * Identifies which setting a change concerns, with a few general values first and then one value
 * per individual option.
 */
namespace Cult
{
    /// <summary>
    /// The user setting that changed; All is raised for bulk changes.
    /// </summary>
    public enum ESetting
    {
        /// <summary>
        /// None is value 0, so an unset ESetting field reads as None.
        /// </summary>
        None,
        All,
        Any,
        Reset,
        Editor,
        Controls,
        Language,
        /// <summary>
        /// The member order fixes the numeric values, so inserting a member shifts every later
        /// value.
        /// </summary>
        DefaultUnitBarsDisplay,
        CutoffMemberBarsDistance,
        MasterVolume,
        MusicVolume,
        GameplaySfxVolume,
        VoiceVolume,
        DialogVolume,
        InterfaceSounds,
        GraphicsQuality,
        TextureQuality,
        LightingQuality,
        ShadowsQuality,
        VerticalSync,
        AntiAliasing,
        Fullscreen,
        DisplayResolution,
        SelectMonitor,
        Brightness,
        Contrast,
        AmbientOcclusion,
        Bloom,
        AzertyKeyboardLayout,
        AutoSaveInterval,
        CameraEdgeScroll,
        MouseEdgeScrollingSpeed
    }
}
