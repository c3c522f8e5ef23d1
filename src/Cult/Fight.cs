/*
 * Base combat interaction whose reach is the person's attack range. Valid targets are persons not
 * being converted that are hostile or can be fought as neutral, with flying persons allowed only
 * when a subclass permits it. Destroyable buildings also qualify when they are hostile or are
 * destructible objects. Aggressive civilians default to the aggressive prayer strategy.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Fight : Interaction
	{
		/// <summary>
		/// Reads the current attack range on every access, so stat changes apply at once.
		/// SqrActivationDistance in the base class still squares the field set by Initialize.
		/// </summary>
		public override float ActivationDistance => _person.pObj.personStats.AttackRange;

		/// <summary>
		/// Non-aggressive persons fall back to the base guard-place strategy.
		/// </summary>
		internal override Strategy.PossibleStrategies DefaultStrategyType => (!_person.pObj.IsAggressiveCivilian) ? base.DefaultStrategyType : Strategy.PossibleStrategies.AggressivePrayerStrategy;

		/// <summary>
		/// Leaves _person unset and skips Initialize, so type and distance keep their defaults.
		/// </summary>
		public Fight()
		{
		}

		public Fight(Person person)
			: base(person)
		{
			Initialize(person.pObj.personStats.AttackRange, Interactions.Fight);
		}

		public Fight(OnMapObject obj)
			: base(obj)
		{
			Initialize(_person.pObj.personStats.AttackRange, Interactions.Fight);
		}

		public override bool NothingToDoWith(OnMapObject orderedTarget)
		{
			return !IsTargetValid(orderedTarget);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			bool result = false;
			if ((Object)targetToValidate != (Object)null)
			{
				PersonObject personObject = _person.pObj;
				PersonObject targetPerson = targetToValidate as PersonObject;
				Building building = targetToValidate as Building;
				if ((Object)targetPerson != (Object)null)
				{
					// A person being converted is never a valid fight target, whatever its
					// relation.
					result = (!targetToValidate.IsDuringConverting && (targetToValidate.IsHostileTo(personObject) || targetToValidate.CanFightAsNeutral(personObject)));
					// Flying status is checked only after the other tests pass, through the
					// subclass hook.
					if (result && targetPerson.IsFlying)
					{
						result = CanTargetFlyingUnits();
					}
				}
				else if ((Object)building != (Object)null)
				{
					// Buildings must be destroyable, and a destructible object qualifies even when
					// it is not hostile.
					result = (building.isDestroyable && (personObject.IsHostileTo(building) || building is DestructableObject));
				}
			}
			return result;
		}

		/// <summary>
		/// Hook for subclasses; a plain fight can't hit flying persons.
		/// </summary>
		protected virtual bool CanTargetFlyingUnits()
		{
			return false;
		}

		public override PersonState GetIdleState()
		{
			return new FightIdleState();
		}

		public override PersonState GetPreparationState()
		{
			return new FightPreparationState();
		}

		public override PersonState GetActiveState()
		{
			return new FightActiveState();
		}
	}
}
