namespace Cult{
    /// <summary>
    /// Executed by use button and only on Buildings.
    /// </summary>
    public class SetRallyPointAction : ActionBase {
        public SetRallyPointAction () { }
        public SetRallyPointAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType)
        {
            // This is null when the actor is not a Building; TryToExecute and
            // IsSelected check for that.
            _actingBuilding = ActingOnMapObject as Building;
        }

        internal override bool IsSelected => _actingBuilding != null && _actingBuilding.isRallyPoint;

        public override bool TryToExecute ()
        {
            if (base.TryToExecute() && _actingBuilding != null) {
                // Each run flips the flag, so pressing twice returns to the starting state.
                _actingBuilding.isRallyPoint = !_actingBuilding.isRallyPoint;
                UnActivateAction(false);
                return true;
            }

            return false;
        }

        private Building _actingBuilding;
    }
}
