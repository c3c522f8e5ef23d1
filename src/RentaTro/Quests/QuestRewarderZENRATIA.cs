/*
 * Rewarder that uses the base descriptor type and QuestRewarderMetro's behaviour unchanged.
 */
using UnityEngine;

namespace RentaTro.Quests
{
	public class QuestRewarderZENRATIA : QuestRewarderMetro<DifficultyRewarderDescriptor> {
	}
}
