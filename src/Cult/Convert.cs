/*
 * Interaction for converting other persons to the person's cult. Target validity combines
 * convertibility, faith, relation and the current target, so a person holding a target keeps it
 * unless a neutral target can be swapped for a hostile one. When auto-convert is on and faith runs
 * short, validation and target resets realign the active strategy with the default that
 * DefaultStrategyType picks.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Convert : Interaction
	{
		private float _lastTime;

		/// <summary>
		/// With auto-convert on, picks between the two auto-convert strategies by whether the
		/// person has enough faith. Otherwise it falls back to the base guard-place strategy.
		/// </summary>
		internal override Strategy.PossibleStrategies DefaultStrategyType
		{
			get
			{
				Strategy.PossibleStrategies defaultStrategyType = base.DefaultStrategyType;
				PersonObject pObj = _person.pObj;
				if (pObj.actionSettings.AutoConvertOn)
				{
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
			// Only persons the cult can convert get past this check; buildings and null are
			// rejected immediately.
			if ((Object)targetToValidate != (Object)null && targetToValidate is PersonObject && targetToValidate.CanBeingConverted(pObj.Cult))
			{
				bool isAutoConvertOn = pObj.IsAutoConvertOn;
				bool isAlly = pObj.IsAllyTo(targetToValidate);
				if (pObj.HasEnoughFaithToConvert(targetToValidate))
				{
					// For the current target: ordered targets always stay valid, non-allies stay
					// valid, and an ally stays valid only while its faith is below the ally
					// auto-convert limit.
					if ((Object)pObj.Target == (Object)targetToValidate)
					{
						result = (pObj.OrderTargeting || !isAlly || targetToValidate.ContainingFaith < EconomyParameters.allyAutoConvertFaithLimit);
					}
					else if (pObj.DoesntHaveTarget || (pObj.Target.IsNeutralTo(pObj) && targetToValidate.IsHostileTo(pObj)))
					{
						// Auto-convert accepts neutral or furious aggressive civilians, while
						// aggressive preaching accepts any non-ally.
						bool isAutoConvertibleCivilian = isAutoConvertOn && (targetToValidate.IsNeutralCivilian || targetToValidate.IsFuriousAggressiveCivilian);
						bool isEnemyForAggressivePreaching = !isAlly && _person.ActiveStrategy.IsAgressivePreaching;
						result = (isAutoConvertibleCivilian || isEnemyForAggressivePreaching);
					}
				}
				else if (isAutoConvertOn && !pObj.OrderTargeting)
				{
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

		/// <summary>
		/// Gives the base hook the first chance; only if it changes nothing is the default strategy
		/// refreshed.
		/// </summary>
		internal override bool TryChangeStrategyAfterResetTarget()
		{
			bool strategyChanged = base.TryChangeStrategyAfterResetTarget();
			if (!strategyChanged)
			{
				strategyChanged = TryRefreshDefaultStrategy();
			}
			return strategyChanged;
		}

		/// <summary>
		/// Resets to the default only when the active strategy type differs and reports whether it
		/// did, so repeated calls don't keep resetting.
		/// </summary>
		private bool TryRefreshDefaultStrategy()
		{
			bool result = false;
			if (_person.ActiveStrategy.StrategyType != DefaultStrategyType)
			{
				_person.SetDefaultStrategy();
				result = true;
			}
			return result;
		}
	}
}
