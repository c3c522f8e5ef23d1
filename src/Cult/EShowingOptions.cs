/*
 * Three showing modes; OnlyIfSet is value 0, so it is the default.
 */
namespace Cult
{
    public enum EShowingOptions
    {
        OnlyIfSet,
        Disabled,
        IsAlwaysShowing
    }
}
