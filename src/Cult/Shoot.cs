/*
 * Fight variant that can also target flying persons. After the base Fight setup, it sets its own
 * name and type and stores the attack range as its distance.
 */
using Cult.StateMachine;

namespace Cult
{
	public class Shoot : Fight
	{
		public Shoot(OnMapObject obj)
			: base(obj)
		{
			Initialize();
		}

		public Shoot(Person person)
			: base(person)
		{
			Initialize();
		}

		private void Initialize()
		{
			InteractionName = "Shoot";
			_activationDistance = _person.pObj.personStats.AttackRange;
			InteractionType = Interactions.Shoot;
		}

		/// <summary>
		/// Lets Fight's target check accept flying persons.
		/// </summary>
		protected override bool CanTargetFlyingUnits()
		{
			return true;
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
