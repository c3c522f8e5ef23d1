/*
 * Base for quest rewarders: subclasses must implement GrantReward, each of the three difficulties
 * maps to its own inspector colour with black for any other value, and by default there is no
 * difficulty sprite.
 */
using UnityEngine;

namespace RentaTro.Quests
{
	public abstract class QuestRewarder : MonoBehaviour {
		public Color basicQuestColor;
		public Color mediumQuestColor;
		public Color hardQuestColor;

		public virtual void Initialize()
		{
		}

		public abstract void GrantReward(Quest dailyQuest);

		public virtual Sprite GetDifficultySprite(Quest.Difficulty difficulty)
		{
			return null;
		}

		public virtual Color GetDifficultyColor(Quest.Difficulty difficulty)
		{
			switch (difficulty)
			{
				case Quest.Difficulty.BASIC:
					return basicQuestColor;
				case Quest.Difficulty.MEDIUM:
					return mediumQuestColor;
				case Quest.Difficulty.HARD:
					return hardQuestColor;
			}

			return Color.black;
		}
	}
}
