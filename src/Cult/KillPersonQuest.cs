/*
 * Completes when the target is gone, dead or in the local faction. isFailed is its exact negation,
 * so it reports failure while the target lives in another faction.
 */
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class KillPersonQuest : Quest
    {
        [Required]
        public OnMapObject target;


        public override bool IsRealized()
        {
            return target == null ||
                   target.IsDead() ||
                   target.Cult.IsLocalPlayerFaction;
        }

        public override bool isFailed(Player p)
        {
            return target != null &&
                   !target.IsDead() &&
                   !target.Cult.IsLocalPlayerFaction;
        }
    }
}
