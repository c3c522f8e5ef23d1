/*
 * Upgrade to level three that reports the level-three faith cap. Its statistics add faith per unit
 * on release to the base holo-locator count.
 */
namespace Cult
{
    public class SetThirdLevelTempleAction : SetThirdLevelAction
    {
        public SetThirdLevelTempleAction()
        {
        }

        public SetThirdLevelTempleAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType)
        { }

        internal override MainStatisticsData MainStatisticsData
        {
            get { return new MainStatisticsData(){FaithCap = new StatData(ResourceDescriptor.resourceCap, StatData.EModifier.None)};}
        }

        internal override StatisticsData StatisticsData
        {
            get
            {
                // Starts from the base statistics, which hold the holo-locator count, then adds
                // the faith-per-unit-on-release stat with no modifier.
                var stats = base.StatisticsData;
                stats.FaithPerUnit = new StatData(ResourceDescriptor.faithPerUnitOnRelease, StatData.EModifier.None);
                return stats;
            }
        }
    }
}
