/*
 * Building variant of the chooser: UpdateMe does nothing, so it never picks, autocasts or prunes,
 * and damage alerts only allies.
 */
using UnityEngine;

namespace Cult
{
    public class TargetChooserForBuilding : TargetChooser
    {
        public override void UpdateMe()
        {
            
        }

        internal override void AlertOnReceivedDamage(OnMapObject enemy)
        {
            if (enabled && enemy != null)
            {
                AlertAllies(enemy, enemy.Position);
            }
        }
    }
}
