/*
 * Raises berserk priority as health drops: the result is 1 minus the current fraction of maximum
 * health, so full health gives 0.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public sealed class ShouldUseBerserkScorer : SkillContextualScorerBase
	{
		protected override float SkillPriority(PersonObject personObject)
		{
			float hp = personObject.Hp / personObject.personStats.MaxHP;
			return 1 - hp;
		}
	}
}
