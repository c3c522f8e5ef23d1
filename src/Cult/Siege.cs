using Cult.StateMachine;

namespace Cult
{
	/// <summary>
	/// Default interaction in siege mode: artillery fire at hostile targets within the
	/// ToggleSiegeModeAction range, standing still (all from ArtilleryAttack). Its idle state is
	/// the rocket volley state of the unit's ToggleSiegeModeAction, so resets to idle keep the
	/// siege going; outside siege mode, or without that action, it idles like Fight.
	/// </summary>
	public class Siege : ArtilleryAttack
	{
		public Siege(OnMapObject obj)
			: base(obj)
		{
			SetSiegeType();
		}

		public Siege(Person person)
			: base(person)
		{
			SetSiegeType();
		}

		private void SetSiegeType()
		{
			InteractionName = Interactions.Siege.ToString();
			InteractionType = Interactions.Siege;
		}

		public override PersonState GetIdleState()
		{
			PersonObject pObj = _person.pObj;
			ActionBase siegeAction = pObj.GetAction(ActionBase.PossibleActions.ToggleSiegeModeAction);
			if (pObj.actionSettings.IsInSiegeMode && siegeAction != null)
			{
				return new SiegeModeActionState(siegeAction);
			}
			return base.GetIdleState();
		}
	}
}
