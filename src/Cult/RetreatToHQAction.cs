/*
 * Action that sends the unit to wait near its cult's closest rally point. It shows only outside
 * siege mode and is marked selected while the person's strategy is WaitNearBuildingStrategy.
 */
namespace Cult
{
    public class RetreatToHQAction : ActionBase
    {
        public RetreatToHQAction()
        {
            _blockApproaching = true;
        }

        public RetreatToHQAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
            _blockApproaching = true;
        }
        
        internal override bool IsVisible => !ActingPersonObject.actionSettings.IsInSiegeMode;

        internal override bool IsSelected =>
            ActingPersonObject.person.ActiveStrategy.StrategyType ==
            Strategy.PossibleStrategies.WaitNearBuildingStrategy;

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                // With control blocked the strategy stays as it is, but the method still returns
                // true after the base succeeds.
                if (!ActingPersonObject.controlIsBlocked)
                {
                    Building closestBuilding = ActingPersonObject.Cult.ClosestRallyPoint(ActingPersonObject.Position);
                    // With no rally point at all, the person falls back to its default interaction
                    // and strategy.
                    if (closestBuilding != null)
                    {
                        ActingPersonObject.person.ActiveStrategy =
                            new WaitNearBuildingStrategy(ActingPersonObject.person, closestBuilding);
                    }
                    else
                    {
                        ActingPersonObject.person.SetDefaultActiveInteractionAndStrategy();
                    }
                }

                return true;
            }

            return false;
        }
    }
}
