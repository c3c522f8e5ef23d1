/*
 * Base for skill scorers: each subclass derives a priority from the person, and Score multiplies
 * it by the configured score, so a priority of 0.5 with a score of 40 yields 20.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public abstract class SkillContextualScorerBase : ContextualScorerBase
	{
		[ApexSerialization]
		public ActionBase.PossibleActions actionType;

		protected abstract float SkillPriority(PersonObject personObject);

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;

			return SkillPriority(personContext.personObject) * base.score;
		}
	}
}
