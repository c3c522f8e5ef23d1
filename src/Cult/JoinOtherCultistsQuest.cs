/*
 * Completes once the local prophet is within 40 units of the team HQ, comparing squared distance
 * with 1600. After questFinished is set it stays complete, and without a prophet it can't
 * complete.
 */
using Cult;
using UnityEngine;

namespace Cult
{
    public class JoinOtherCultistsQuest : Quest
    {
        public override bool IsRealized()
        {
            if (questFinished)
            {
                return true;
            }
            if (CGC.i.PlayersControler.localPlayer.prophet == null)
            {
                return false;
            }
            var distance = (CGC.i.PlayersControler.localPlayer.prophet.transform.position -
                            CGC.i.PlayersControler.localPlayer.Team.Hq.transform.position).sqrMagnitude;
            if (distance < 40 * 40)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
