/*
 * Completes when gainedAlready reaches amountNeeded, setting the trigger's flag on each success.
 * It fails only if timer reaches timeAmount while still short, for example at 4999 of 5000.
 */
using Cult;
 using Object = UnityEngine.Object;

 namespace Cult
{
    public class GainCPUQuest : Quest
    {

        public float amountNeeded = 5000;
        /// <summary>
        /// Not advanced anywhere in this class.
        /// </summary>
        public float gainedAlready = 0;
        public CPUGainedTrigger triggerToActivateWhenFinished;

        public override bool IsRealized()
        {
            if (gainedAlready >= amountNeeded)
            {
                if (triggerToActivateWhenFinished != null)
                    triggerToActivateWhenFinished.cpuGained = true;
                return true;
            }

            return false;
        }

        public override bool isFailed(Player p)
        {
            return timer >= timeAmount && gainedAlready < amountNeeded;
        }
    }
}
