/*
 * Runs the inherited range check only after the haveToBeCompleted quest reports finished. A null
 * quest never passes.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class QuestCompletedAndRangeTrigger : RangeTrigger
    {
        [Required]
        public Quest haveToBeCompleted;

        public override void activationCheck()
        {
            if (haveToBeCompleted != null && haveToBeCompleted.questFinished)
            {
                base.activationCheck();
            }
        }
    }
}
