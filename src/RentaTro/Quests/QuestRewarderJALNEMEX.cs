/*
 * Rewarder whose descriptors add premium-currency and daily amounts. It picks daily or regular
 * rewards by quest.isDailyQuest and builds reward text from sprite-1 and sprite-0 tags.
 */
using UnityEngine;

namespace RentaTro.Quests
{
	public class QuestRewarderJALNEMEX : QuestRewarderMetro<DifficultyRewarderDescriptorJALNEMEX> {
		
		protected override void AdditionalRewarderActions(Quest quest, out int scoreReward, out string reward)
		{
			int premiumCurrencyReward;
			if (quest.isDailyQuest)
			{
				// A difficulty with no descriptor makes this lookup throw.
				scoreReward = descriptors[quest.difficulty].dailyPointsReward;
				premiumCurrencyReward = descriptors[quest.difficulty].dailyPremiumCurrencyReward;

				if (quest.difficulty == Quest.Difficulty.HARD)
				{
				}
			}
			else
			{
				scoreReward = descriptors[quest.difficulty].pointsReward;
				premiumCurrencyReward = descriptors[quest.difficulty].premiumCurrencyReward;
			}

			// A zero amount is left out of the text. Example: 100 points and 5 premium give "100
			// <sprite=1> ", a tab, then "5 <sprite=0> ", while 100 and 0 give only "100 <sprite=1>
			// ".
			string coinPhrase = scoreReward == 0 ? string.Empty : scoreReward + " <sprite=1> ";
			string gemPhrase = premiumCurrencyReward == 0 ? string.Empty : premiumCurrencyReward + " <sprite=0> ";
			if (scoreReward != 0 && premiumCurrencyReward != 0)
			{
				reward = coinPhrase + "\t" + gemPhrase;
			}
			else
			{
				reward = coinPhrase + gemPhrase;
			}
		}
	}

	[System.Serializable]
	public class DifficultyRewarderDescriptorJALNEMEX : DifficultyRewarderDescriptor
	{
		public int premiumCurrencyReward;
		public int dailyPointsReward;
		public int dailyPremiumCurrencyReward;
	}
}
