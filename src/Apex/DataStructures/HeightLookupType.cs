/*
 * The two kinds of height lookup: a dictionary or a quad tree.
 */
namespace Apex.DataStructures
{
    public enum HeightLookupType
    {
        Dictionary,
        QuadTree
    }
}
