/*
 * For each non-null unit in forWho, the owning cult's player uses the action built from upgradeTo
 * on that unit. The base activation runs afterwards.
 */
using UnityEngine;

namespace Cult
{
    using UnityEngine;

    public class PromoteUnitJob : Job
    {
        public ActionBase.PossibleActions upgradeTo = ActionBase.PossibleActions.PromoteToShooterAction;

        public override void activate()
        {
            for (int i = 0; i < forWho.Length; i++)
            {
                if(forWho[i] != null)
                {
                    forWho[i].Cult.player.UseAction(ActionBase.ActionFactory(upgradeTo, forWho[i]), forWho[i], false);
                }
            }

            base.activate();
        }
    }
}
