/*
 * Declares a default attribute enum with a single None value and an interface that exposes an
 * attribute mask.
 */
using Apex.Common;
using Apex.Extensions;

namespace Apex.Common
{
    [EntityAttributesEnum]
    public enum DefaultEntityAttributesEnum
    {
        None
    }

    public interface IHaveAttributes
    {
        AttributeMask attributes { get; }
    }

}
