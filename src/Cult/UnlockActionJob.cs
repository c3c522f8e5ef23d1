/*
 * Unblocks the chosen action in the map settings, then runs the base activation.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    public class UnlockActionJob : Job
    {
        /// <summary>
        /// Lets data saved under the name actionToUnlock load into this field.
        /// </summary>
        [FormerlySerializedAs("actionToUnlock")]
        public ActionBase.PossibleActions actionToUnblock;

        public UnlockActionJob() {}

        public override void activate()
        {
            CGC.i.mapSettings.UnblockAction(actionToUnblock);
            base.activate();
        }
    }
}
