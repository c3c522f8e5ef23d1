/*
 * When run, sets the quest's subject to the local player's first Confessor believer, or to null if
 * there is none.
 */
using UnityEngine;

namespace Cult
{
    public class AssignConfessorToQuestJob : Job
    {
        [Sirenix.OdinInspector.Required]
        public UnitHaveToAttackTargetQuest quest;

        public override void activate()
        {
            base.activate();
            if (quest != null)
            {
                quest.subject = CGC.i.PlayersControler.localPlayer.Cult.belivers.Find(x => x.PersonType == EPersonType.Confessor);
            }
        }
    }
}
