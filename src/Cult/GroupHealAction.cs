/*
 * Area skill that starts its area effect and deactivates itself once the base execution succeeds;
 * its autocast factor is a fixed 0 whatever the surroundings.
 */
using System.Collections.Generic;

namespace Cult
{
    public class GroupHealAction : AreaSkillAction
    {
        public GroupHealAction()
        {
        }

        public GroupHealAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
        }

        public override float ComputeAutocastFactor(PersonObject actingObject, List<OnMapObject> enemies,
            List<OnMapObject> allies, List<OnMapObject> surroundingObjects)
        {
            return 0;
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                // The area effect starts only after the base checks pass, and a failed check
                // leaves the action active.
                _areaEffect.StartEffecting();
                UnActivateAction();
                return true;
            }

            return false;
        }
    }
}
