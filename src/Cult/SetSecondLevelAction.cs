/*
 * Fixes the target level to Second; the parameterless constructor leaves the level at its enum
 * default.
 */
namespace Cult
{
    public abstract class SetSecondLevelAction : SetLevelAction
    {
        public SetSecondLevelAction()
        {
        }

        public SetSecondLevelAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType, OnMapObject.ELevel.Second)
        { }
    }
}
