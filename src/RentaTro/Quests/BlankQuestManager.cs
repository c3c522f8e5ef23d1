/*
 * Quest backend that does nothing when a quest is completed or failed, and never creates a quest
 * because GenerateQuestIfShould always returns null.
 */
using UnityEngine;

namespace RentaTro.Quests
{
	public class BlankQuestManager : QuestsManager {
		public override void Initialize()
		{
		}

		public override void CompleteQuest(QuestType quest, int value)
		{
		}

		public override Quest GenerateQuestIfShould()
		{
			return null;
		}

		public override void FailQuest()
		{
		}
	}
}
