/*
 * Fight variant whose reach depends on siege mode. Outside siege mode it uses the person's attack
 * range, and inside it uses the distance of the siege-mode toggle action descriptor. Its default
 * strategy is to stand in place.
 */
using UnityEngine;

namespace Cult
{
	public class ArtilleryAttack : Fight
	{
		private ActionDescriptor _descriptor;

		/// <summary>
		/// Read on every access, so toggling siege mode changes the range at once without
		/// rebuilding the interaction.
		/// </summary>
		public override float ActivationDistance
		{
			get
			{
				if (!_person.pObj.actionSettings.IsInSiegeMode)
				{
					return _person.pObj.personStats.AttackRange;
				}
				return _descriptor.activationDistance;
			}
		}

		internal override Strategy.PossibleStrategies DefaultStrategyType => Strategy.PossibleStrategies.StandStrategy;

		public ArtilleryAttack(OnMapObject obj)
			: base(obj)
		{
			Initialize();
		}

		public ArtilleryAttack(Person person)
			: base(person)
		{
			Initialize();
		}

		/// <summary>
		/// Runs after the base Fight constructor, so it replaces the Fight type set there with
		/// ArtilleryAttack and caches the descriptor once.
		/// </summary>
		private void Initialize()
		{
			InteractionName = "ArtilleryAttack";
			_descriptor = GameFlowController.i.PrefabsManager.actionDescriptors.ToggleSiegeModeAction;
			InteractionType = Interactions.ArtilleryAttack;
		}
	}
}
