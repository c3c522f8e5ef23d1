/*
 * Gives the shield skill full priority when any recorded attacker is shooting and hit the person
 * within the last attackingTime seconds.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public sealed class ShouldUseShieldOfGodScorer : SkillContextualScorerBase
	{
		/// <summary>
		/// For how long does Purifier consider that attacker is shooting?
		/// </summary>
		[ApexSerialization]
		public float attackingTime = 2f;

		protected override float SkillPriority(PersonObject personObject)
		{
			return IsPurifierOneOfAttackers(personObject.lastAttackers) ? 1 : 0;
		}

		private bool IsPurifierOneOfAttackers(Dictionary<PersonObject, float> attackers)
		{
			foreach (KeyValuePair<PersonObject, float> attacker in attackers)
			{
				if (attacker.Key.IsShooting && WasAttackedRecently(attacker.Value))
				{
					return true;
				}
			}

			return false;
		}

		private bool WasAttackedRecently(float time)
		{
			// Values in lastAttackers are treated as attack times: an attack at 10.5 seen at time
			// 12 is 1.5 seconds old, which is under the default of 2.
			return CGC.time - time < attackingTime;
		}
	}
}
