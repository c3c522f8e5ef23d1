/*
 * Activates once every quest in the quests list reports finished. A null or empty list never
 * activates.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class QuestFinishedTrigger : Trigger
    {
        [Required, ValidateInput("QuestListValidation", "Required field!!!", InfoMessageType.Error)]
        public List<Quest> quests;

        private Quest _quest;
        // Metody
        protected override void Awake()
        {
            base.Awake();
            if (_quest != null) quests.Add(_quest);
        }
        public override void activationCheck()
        {
            if (quests == null) return;
            if (quests.Count < 1) return;

            // Counts are compared, so duplicate entries still work. For example, [A, A] with A
            // finished gives 2 against 2 and fires.
            if (quests.FindAll((x) => { return x.questFinished; }).Count == quests.Count)
            {
                activate();
            }
        }
    }
}
