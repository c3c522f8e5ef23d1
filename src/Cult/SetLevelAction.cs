/*
 * Base for actions that raise a building to one fixed level. The action is visible only when the
 * building sits exactly one level below that target. Execution sets the level once the base checks
 * pass. The resource-building descriptor for the target level is looked up on first use and
 * cached.
 */
namespace Cult
{
    public abstract class SetLevelAction : ActionBase
    {
        private OnMapObject.ELevel _level;
        private BuildingTypeDescriptor.ResourceBuilding _resourceDescriptor;

        protected SetLevelAction()
        { }

        protected SetLevelAction(OnMapObject actingOnMapObject, PossibleActions actionType, OnMapObject.ELevel level) : base(actingOnMapObject, actionType)
        {
            _level = level;
        }

        protected BuildingTypeDescriptor.ResourceBuilding ResourceDescriptor 
        {
            get
            {
                if(_resourceDescriptor == null)
                {
                    // The acting object's descriptor is cast to BuildingTypeDescriptor, so
                    // subclasses are meant for building objects only.
                    var descriptor = (BuildingTypeDescriptor)ActingOnMapObject.DescriptorOfThisObject;
                    _resourceDescriptor = descriptor.GetResourceBuildingDescriptor(_level);
                }
                return _resourceDescriptor;
            }
        }

        internal override StatisticsData StatisticsData
        {
            get { return new StatisticsData(ResourceDescriptor.holoLocatorsCount); }
        }

        public override bool TryToExecute()
        {
            var isExecuted = false;
            if (base.TryToExecute())
            {
                ActingOnMapObject.SetLevel(_level);
                isExecuted = true;
            }
            return isExecuted;
        }

        internal override bool IsVisible
        {
            get { return IsProperLevel(); }
        }

        private bool IsProperLevel()
        {
            // Relies on enum arithmetic: a target of Second is shown only while the current level
            // equals Second minus one.
            return ActingOnMapObject.Level == _level - 1;
        }
    }
}
