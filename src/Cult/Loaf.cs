using Cult.StateMachine;

namespace Cult
{
	/// <summary>
	/// Default interaction of a unit out of fight mode (Person.GetDefaultInteraction): the unit
	/// idles and, like Talk, never picks a target by itself; ordered interactions still override it.
	/// </summary>
	public class Loaf : Interaction
	{
		public Loaf(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.defaultInteractionActivate, Interactions.Loaf);
		}

		public Loaf(Person person)
			: base(person)
		{
			Initialize(Distances.defaultInteractionActivate, Interactions.Loaf);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			return false;
		}

		public override PersonState GetIdleState()
		{
			return new TalkState();
		}

		/// <summary>
		/// There is nothing to do on activation, so the unit stays idle.
		/// </summary>
		public override PersonState GetActiveState()
		{
			return GetIdleState();
		}
	}
}
