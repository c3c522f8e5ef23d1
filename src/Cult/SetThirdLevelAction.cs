/*
 * Fixes the target level to Third; the parameterless constructor leaves the level at its enum
 * default.
 */
namespace Cult
{
    public abstract class SetThirdLevelAction : SetLevelAction
    {
        public SetThirdLevelAction()
        {
        }

        public SetThirdLevelAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType, OnMapObject.ELevel.Third)
        { }
    }
}
