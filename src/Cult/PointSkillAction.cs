/*
 * Implements a skill aimed at a single target. Indicators are shown while it is active and hidden
 * when it is unactivated, and execution is refused unless a living target is set.
 */
using UnityEngine;

namespace Cult
{
    public class PointSkillAction : SkillAction
    {
        public PointSkillAction()
        {

        }

        public PointSkillAction(OnMapObject actingOnMapObject, PossibleActions actionType, int v = 0) : base(actingOnMapObject, actionType)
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
        /// <summary>
        /// A null or dead target returns false without calling the base execution.
        /// </summary>
        public override bool TryToExecute()
        {
            if (targetOfAction != null)
            {
                if (targetOfAction.IsAlive())
                {
                    if (base.TryToExecute())
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        internal override void UnActivateAction(bool wasCancelled = true)
        {
            base.UnActivateAction(wasCancelled);
            SetIndicatorsVisibility(false);
        }
    }
}
