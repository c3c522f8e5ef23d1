/*
 * Activation only runs the base job activation and adds no behavior of its own.
 */
using UnityEngine;

namespace Cult
{
    public class PauseTimeJob : Job
    {
        public override void activate()
        {
            base.activate();
        }
    }
}
