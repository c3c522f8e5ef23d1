/*
 * Generic rewarder set up from an inspector array of descriptors, one per difficulty. Initialize
 * turns the array into a dictionary keyed by difficulty, and both GrantReward and
 * GetDifficultySprite read from that dictionary, so Initialize has to run first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RentaTro.Quests
{
	public class QuestRewarderMetro<Descriptor> : QuestRewarder
		where Descriptor : DifficultyRewarderDescriptor
	{
		public string templateRewardString;
		[SerializeField]
		protected Descriptor[] difficultyRewarderDescriptors;
		protected Dictionary<Quest.Difficulty, Descriptor> descriptors;

		public override void Initialize()
		{
			base.Initialize();
			descriptors = new Dictionary<Quest.Difficulty, Descriptor>();
			foreach (Descriptor descriptor in difficultyRewarderDescriptors)
			{
				// Dictionary.Add throws if two descriptors share a difficulty.
				descriptors.Add(descriptor.difficulty, descriptor);
			}
		}

		public override void GrantReward(Quest quest)
		{
			AdditionalRewarderActions(quest, out int scoreReward, out string reward);
		}

		public override Sprite GetDifficultySprite(Quest.Difficulty difficulty)
		{
			return descriptors[difficulty].sprite;
		}

		protected virtual void AdditionalRewarderActions(Quest quest, out int scoreReward, out string reward)
		{
			scoreReward = descriptors[quest.difficulty].pointsReward;

			// Example: pointsReward 50 gives "50 <sprite=1> ".
			reward = scoreReward + " <sprite=1> ";
		}
	}

	/// <summary>
	/// One difficulty's reward settings; Initialize files the descriptor under its difficulty
	/// field.
	/// </summary>
	[System.Serializable]
	public class DifficultyRewarderDescriptor
	{
		public Quest.Difficulty difficulty;
		public Sprite sprite;
		public int pointsReward;
	}
}
