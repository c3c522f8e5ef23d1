/*
 * Fight variant registered as the AreaFight interaction type, with its range taken from the
 * person's attack range. Unlike Fight, it treats only allied targets as nothing to do with, and it
 * uses the fight idle and active states.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public sealed class AreaFight : Fight
	{
		public AreaFight(Person person)
			: base(person)
		{
			InteractionName = "Area Fight";
			Initialize(_person.pObj.personStats.AttackRange, Interactions.AreaFight);
		}

		public AreaFight(OnMapObject obj)
			: base(obj)
		{
			InteractionName = "Area Fight";
			Initialize(_person.pObj.personStats.AttackRange, Interactions.AreaFight);
		}

		public override bool NothingToDoWith(OnMapObject orderedTarget)
		{
			// Bitwise test of the relation flags: any target whose relation includes the ALLY bit
			// is ignored, while neutral or hostile targets are not.
			return (_person.pObj.GetRelation(orderedTarget) & CultObject.CultRelation.ALLY) != 0;
		}

		public override PersonState GetIdleState()
		{
			return new FightIdleState();
		}

		public override PersonState GetActiveState()
		{
			return new FightActiveState();
		}
	}
}
