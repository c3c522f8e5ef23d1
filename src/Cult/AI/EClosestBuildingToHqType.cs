/*
 * The two building kinds, mine and gun shop, this type can name.
 */
namespace Cult.AI
{
    public enum EClosestBuildingToHqType
    {
        Mine,
        GunShop
    }
}
