/*
 * Picks the best unit of unitType that is not already busy with an action, as rated by this
 * action's options. It selects that unit for the computer player and chooses actionType. Promote
 * actions also record the unit as promoting. For combat promotions the unit gets handlers that add
 * it to the unassigned-units squad once it is promoted, and that remove all three handlers on
 * promotion, death or cult change.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult
{
	public sealed class CultUseActionOnBestUnit : ActionWithOptions<PersonObject>
	{
		[ApexSerializationAttribute] public EPersonType unitType;

		[ApexSerializationAttribute]
		public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.PromoteToFighterAction;

		private ComputerPlayer _computerPlayer;

		public override void Execute(IAIContext context) {
			_computerPlayer = ((global::Cult.AI.NonHumanPlayerContext) context).ComputerPlayer;
			var cultistUnits = _computerPlayer.GetListOfUnitsOfType(unitType);
			// Units busy with an action are dropped before rating, so GetBest only sees available
			// ones.
			cultistUnits.RemoveAll(x => x.isDuringAction);
            var best = GetBest(context, cultistUnits);
		   
			if (best != null)
			{
				_computerPlayer.TryToSelect(best);
				_computerPlayer.SelectAction(actionType);
				if (ActionBase.IsPromoteAction(actionType))
				{
					_computerPlayer.AddToPromotingUnits(best);
					if (ActionBase.IsCombatPromotion(actionType))
					{
						RegisterOnPromoteEvents(best);
					}
				}
			}
		}
		
		private void RegisterOnPromoteEvents(PersonObject best)
		{
			best.RegisterOnPromoted(AddToDefaultSquad);
			best.RegisterOnCultChanged(UnregisterFromAllEvents);
			best.RegisterOnDeath(UnregisterFromAllEvents);
		}

		private void AddToDefaultSquad(OnMapObject unit)
		{
			var player = unit.Cult.player as ComputerPlayer;
			if (player != null)
			{
				player.SquadForUnassignedUnits.TryToAdd(unit);
			}

			//cleanup events
			UnregisterFromAllEvents(unit);
		}

		/// <summary>
		/// Removal works because method-group delegates made from the same instance method and
		/// target compare equal to the ones registered earlier.
		/// </summary>
		private void UnregisterFromAllEvents(OnMapObject unit)
		{
			unit.UnregisterOnPromoted(AddToDefaultSquad);
			unit.UnregisterOnDeath(UnregisterFromAllEvents);
			unit.UnregisterOnCultChanged(UnregisterFromAllEvents);
		}
	}
}
