/*
 * Sets the cannotBePaused flag of every non-null listed unit to makeNonPauseable. On activation,
 * the single legacy unit field is first folded into the list.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;

namespace Cult
{
    public class MakeUnitPauseableJob : Job
    {
        /// <summary>
        /// Deprecated. Left for backward compatibility. Unit is added to units list on activate.
        /// </summary>
        [Tooltip("Deprecated. Left for backward compatibility. Unit is added to units list on activate.")]
        public OnMapObject unit;
        public bool makeNonPauseable;

        [SerializeField, Required]
        private List<OnMapObject> _units = new List<OnMapObject>();

        public override void activate()
        {
            base.activate();

            // The legacy unit is added only once, so repeated activations do not duplicate it. A
            // null unit is added too, but the null check below then skips it.
            if(!_units.Contains(unit))
            {
                _units.Add(unit);
            }

            foreach(var u in _units)
            {
                if(u != null)
                {
                    u.cannotBePaused = makeNonPauseable;
                }
            }
        }
    }
}
