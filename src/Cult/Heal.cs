/*
 * Interaction for healing allies. Valid targets are other allied persons that are damaged or are
 * the ordered target, and only the current target is accepted while one exists. With auto-heal on
 * and faith usable for healing, the default strategy becomes seeking. The active state depends on
 * whether the current target is a building.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Heal : Interaction
	{
		private GameMechanicsParameters.EconomyParameters _economyParameters;

		internal override Strategy.PossibleStrategies DefaultStrategyType
		{
			get
			{
				Strategy.PossibleStrategies defaultStrategyType = base.DefaultStrategyType;
				PersonObject pObj = _person.pObj;
				if (pObj.actionSettings.AutoHealOn && pObj.CanUseFaithToHeal())
				{
					defaultStrategyType = Strategy.PossibleStrategies.SeekingStrategy;
				}
				return defaultStrategyType;
			}
		}

		public Heal(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.prayDistance, Interactions.Heal);
		}

		public Heal(Person person)
			: base(person)
		{
			Initialize(Distances.prayDistance, Interactions.Heal);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			PersonObject pObj = _person.pObj;
			// Excludes the healer itself; an undamaged ally qualifies only when it is the ordered
			// target.
			bool result = targetToValidate is PersonObject && targetToValidate != (Object)pObj && targetToValidate.IsAllyTo(pObj) && (targetToValidate.IsDamaged() || pObj.IsOrderedTarget(targetToValidate));
			// With a target already set, only that target passes, so the healer doesn't switch to
			// another patient.
			if (result && pObj.HasTarget)
			{
				result = (targetToValidate == (Object)pObj.Target);
			}
			return result;
		}

		public override PersonState GetIdleState()
		{
			return new PrayState();
		}

		public override PersonState GetActiveState()
		{
			// Building targets get the building prayer state, and all other targets get the heal
			// state.
			if (_person.pObj.Target is Building)
			{
				return new PrayBuildingActiveState();
			}
			return new HealActiveState();
		}

		public override PersonState GetPreparationState()
		{
			return new HealPreparationState();
		}
	}
}
