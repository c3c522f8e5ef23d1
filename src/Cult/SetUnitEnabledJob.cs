/*
 * Activates or deactivates the game object of each non-null listed unit according to enable, after
 * the base activation. The same component can therefore both hide and reveal units.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;

namespace Cult
{
    public class SetUnitEnabledJob : Job
    {
        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", Sirenix.OdinInspector.InfoMessageType.Error)]
        public List<OnMapObject> units;
        public bool enable = true;

        public override void activate()
        {
            base.activate();

            foreach (var unit in units)
            {
                if(unit != null)
                {
                    unit.gameObject.SetActive(enable);
                }
            }
        }
    }
}
