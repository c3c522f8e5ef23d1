using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Convert : Interaction
	{
		private float _lastTime;

		internal override Strategy.PossibleStrategies DefaultStrategyType
		{
			get
			{
				Strategy.PossibleStrategies defaultStrategyType = base.DefaultStrategyType;
				PersonObject pObj = _person.pObj;
				if (pObj.actionSettings.AutoConvertOn)
				{
					// With auto-convert on, the strategy depends on whether there is enough faith
					// to convert.
					defaultStrategyType = ((!pObj.HasEnoughFaithToConvert()) ? Strategy.PossibleStrategies.AutoConvertUnfoundedEvangelistStrategy : Strategy.PossibleStrategies.AutoConvertEvangelistStrategy);
				}
				return defaultStrategyType;
			}
		}

		public Convert(Person person)
			: base(person)
		{
			Initialize(Distances.convertDistance, Interactions.Convert);
		}

		public Convert(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.convertDistance, Interactions.Convert);
		}

		public override PersonState GetPreparationState()
		{
			return new ConvertPreparationState();
		}

		public override bool NothingToDoWith(OnMapObject orderedTarget)
		{
			return !IsTargetValid(orderedTarget);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			bool result = false;
			PersonObject pObj = _person.pObj;
			if ((Object)targetToValidate != (Object)null && targetToValidate is PersonObject && targetToValidate.CanBeingConverted(pObj.Cult))
			{
				bool flag = pObj.IsAutoConvertOn;
				bool flag2 = pObj.IsAllyTo(targetToValidate);
				if (pObj.HasEnoughFaithToConvert(targetToValidate))
				{
					if ((Object)pObj.Target == (Object)targetToValidate)
					{
						// The current target stays valid when ordered, when not an ally, or when
						// an ally's faith is below the auto-convert limit.
						result = (pObj.OrderTargeting || !flag2 || targetToValidate.ContainingFaith < EconomyParameters.allyAutoConvertFaithLimit);
					}
					else if (pObj.DoesntHaveTarget || (pObj.Target.IsNeutralTo(pObj) && targetToValidate.IsHostileTo(pObj)))
					{
						// A new target is picked when there is none, or to swap a neutral target
						// for a hostile one.
						bool flag3 = flag && (targetToValidate.IsNeutralCivilian || targetToValidate.IsFuriousAggressiveCivilian);
						bool flag4 = !flag2 && _person.ActiveStrategy.IsAgressivePreaching;
						result = (flag3 || flag4);
					}
				}
				else if (flag && !pObj.OrderTargeting)
				{
					// With too little faith under auto-convert, the unit falls back to its default
					// strategy unless it has an explicit order.
					TryRefreshDefaultStrategy();
				}
			}
			return result;
		}

		public override PersonState GetIdleState()
		{
			return new ConvertState();
		}

		public override PersonState GetActiveState()
		{
			return new ConvertActiveState();
		}

		internal override bool TryChangeStrategyAfterResetTarget()
		{
			bool flag = base.TryChangeStrategyAfterResetTarget();
			if (!flag)
			{
				flag = TryRefreshDefaultStrategy();
			}
			return flag;
		}

		private bool TryRefreshDefaultStrategy()
		{
			bool result = false;
			// Changes the strategy only when it differs, so it is not reset every check.
			if (_person.ActiveStrategy.StrategyType != DefaultStrategyType)
			{
				_person.SetDefaultStrategy();
				result = true;
			}
			return result;
		}
	}
}
