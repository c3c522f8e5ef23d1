/*
 * A serializable queue entry pairing an upgrade action with the person type that must be present
 * to receive it.
 */
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class QueuedUpgrade
    {
        public ActionBase.PossibleActions upgrade;
        public EPersonType personTypeNeeded;

        internal QueuedUpgrade()
        {
        }

        public QueuedUpgrade(ActionBase.PossibleActions whatUpgrade, EPersonType whosNeeded)
        {
            upgrade = whatUpgrade;
            personTypeNeeded = whosNeeded;
        }
    }
}
