/*
 * Upgrade to level two that reports the money cap taken from the level-two resource descriptor,
 * with no stat modifier.
 */
namespace Cult
{
    public class SetSecondLevelMineAction : SetSecondLevelAction
    {
        public SetSecondLevelMineAction()
        {
        }

        public SetSecondLevelMineAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType)
        { }

        internal override MainStatisticsData MainStatisticsData
        {
            get
            {
                // The descriptor behind this cap is resolved and cached on first read.
                return new MainStatisticsData(){MoneyCap = new StatData(ResourceDescriptor.resourceCap, StatData.EModifier.None)};
            }
        }
    }
}
