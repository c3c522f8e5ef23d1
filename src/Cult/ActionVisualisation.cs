/*
 * Makes an action that previews an area. Activating it shows the indicators, and unactivating it
 * hides them after the base cleanup has run. The spell-area indicator is sized from the action's
 * activation distance and scale.
 */
using UnityEngine;

namespace Cult
{
    public class ActionVisualisation : ActionBase
    {
        public ActionVisualisation()
        {

        }

        public ActionVisualisation(OnMapObject actingOnMapObject, PossibleActions actionType, int cost = 0) : base(actingOnMapObject, actionType, cost)
        {
        }

        internal override bool TryToActivate()
        {
            if (base.TryToActivate())
            {
                SetIndicatorsVisibility(true);
                return true;
            }

            return false;
        }
        protected override void SetSpellArea()
        {
            ActingOnMapObject.IndicatorsManager.SetSpellAreaForActionVisualisation(activationDistance, scaleOfAction);
        }
        internal override void UnActivateAction(bool wasCancelled = true)
        {
            base.UnActivateAction(wasCancelled);
            SetIndicatorsVisibility(false);
        }
    }
}
