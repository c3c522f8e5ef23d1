/*
 * Completes once every target unit is gone, dead or converted into the local player's cult.
 * IsRealized returns false at the first living target of another cult, and an empty list counts as
 * done.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Object = UnityEngine.Object;

namespace Cult
{
    public class ConvertOrKillUnitsQuest : Quest
    {
        [ValidateInput("ListOMOValidation", "Required field!!!")]
        [Required]
        public List<OnMapObject> targets;

        public override bool IsRealized()
        {
            foreach (var target in targets)
            {
                if (target != null)
                {
                    if (!target.IsDead())
                    {
                        if (target.Cult != CGC.i.PlayersControler.localPlayer.Cult)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
