/*
 * An action that switches a person to StandStrategy, stops its movement and clears any ordered
 * strategy. The button is hidden in siege mode and shows as selected while the stand strategy is
 * active.
 */
using UnityEngine;

namespace Cult
{
    public class StandStillAction : ActionBase
    {
        public StandStillAction()
        {}

        public StandStillAction(OnMapObject actingOnMapObject, PossibleActions actionType) 
            : base(actingOnMapObject, actionType, 0, 0)
        {
        }

        /// <summary>
        /// Hidden in siege mode.
        /// </summary>
        internal override bool IsVisible => !ActingPersonObject.actionSettings.IsInSiegeMode;
        /// <summary>
        /// Reads the live strategy, so the button reflects stand orders given by other code too.
        /// </summary>
        internal override bool IsSelected => ActingPersonObject.person.ActiveStrategy.StrategyType 
                                                == Strategy.PossibleStrategies.StandStrategy;

        public override bool TryToExecute()
        {
            if(base.TryToExecute())
            {
                var asPersonObj = ActingOnMapObject as PersonObject;
                // A blocked or non-person actor is left unchanged, but the action still reports
                // success.
                if(asPersonObj != null && !asPersonObj.controlIsBlocked)
                {
                    asPersonObj.person.ActiveStrategy = new StandStrategy(asPersonObj.person);
                    asPersonObj.MovementCommander.Stop();
                    // Clears the ordered strategy so it does not replace the stand strategy.
                    asPersonObj.person.OrderStrategy = null;
                }
                return true;
            }
            return false;
        }
    }
}
