/*
 * A building-destruction quest with a deadline: it reports FalinEscaped as its defeat reason and
 * fails once timer reaches timeAmount, otherwise using the base failure check.
 */
using UnityEngine;

namespace Cult
{
    public class DestroyHQInTimeQuest : DestroyBuildingQuest
    {
        private void Awake()
        {
            _defeatReason = LevelSummaryPanelController.EDefeatReason.FalinEscaped;
            base.Awake();
        }


        public override bool isFailed(Player p)
        {
            if (timer >= timeAmount)
            {
                return true;
            }

            return base.isFailed(p);
        }
    }
}
