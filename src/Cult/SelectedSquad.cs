using System.Collections.Generic;
using System.Linq;

namespace Cult
{
	public class SelectedSquad : Squad
	{
		public SelectedSquad(Cult ownersCult) : base(ownersCult) { }

		#region Methods
		/// <summary>
		/// Updates the squad to be the same as newSquad
		/// </summary>
		/// <param name="newSquad">How should squad look like after update</param>
		internal void UpdateSquad(Squad newSquad)
		{
			//	Get what newSquad and my _squadList have in common
			IEnumerable<OnMapObject>	squadCommonPart = GetCleanedSquadList(newSquad);

			bool						updated			= false;

			//	Look for units in my list, which weren't in newList
			foreach(OnMapObject x in _squadList)
			{
				// The common part is an IEnumerable, so each Contains may enumerate it again.
				if(!squadCommonPart.Contains(x))
				{
					// Removing while iterating _squadList only works if UnregisterSquadMember
					// leaves that list untouched; the list is rebuilt below.
					UnregisterSquadMember(x);
					x.Deselect();
					updated = true;
				}
			}

			//	Look for units in newPriorities, which aren't in my list
			foreach(OnMapObject x in squadCommonPart)
			{
				if(!_squadList.Contains(x))
				{
					RegisterNewSquadMember(x);
					x.Select();
					updated = true;
				}
			}

			if(updated)
			{
				//	reset the squad
				_squadList.Clear();
				// Rebuilds the list in newSquad's order, so dominants are recalculated from the
				// final membership.
				_squadList.AddRange(squadCommonPart);
										RecalculateDominants();
				OnSquadChanged(null);
			}
		}

		internal void DeselectUnitsFromSquad(EPersonType personDescriptorType)
		{
			// Nothing is removed when every unit is of this type, so the squad never empties this
			// way.
			if(HasAnyUnitOtherThen(personDescriptorType))
			{
				List<OnMapObject> returnValue = RemoveUnitsFromSquad(personDescriptorType);
				if(returnValue.Count > 0)
				{
					foreach(OnMapObject oMO in returnValue)
						oMO.Deselect();

					RecalculateDominants();
					OnSquadChanged(null);
				}
			}
		}

		/// <summary>Marks all other actions of units in the squad, besides selectedAction, inactive.	</summary>
		/// <param name="selectedAction">The one that shall NOT be unactivated!</param>
		/// <remarks>	This method assumes, that all units in squad can do the same actions and are normal type. !!!	</remarks>
		public void CancelOtherActions(ActionBase selectedAction)
		{
			foreach(var oMO in _squadList)
			{
				// Only actions of the same type as selectedAction are cancelled; units without one
				// are skipped.
				ActionBase iterAction = oMO.GetAction(selectedAction.actionType);

				if(iterAction != null && iterAction != selectedAction)
					iterAction.UnActivateAction(true);
			}
		}
		#endregion
	}
}
