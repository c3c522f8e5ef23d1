/*
 * Scores a candidate person by whether its HP is below the maxTargetHpPercent of actionType's
 * descriptor, which defaults to MercyAction; not swaps score and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult
{
	public sealed class PersonIsBelowHpPercent : OptionScorerBase<PersonObject>
	{
		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		/// <summary>
		/// The descriptor collection is fetched once and cached, but the descriptor itself is
		/// looked up on every Score call, so changing actionType takes effect immediately.
		/// </summary>
		private ActionDescriptors _descriptors;
		private ActionDescriptors Descriptors
		{
			get
			{
				if (_descriptors == null)
				{
					_descriptors = GameFlowController.i.PrefabsManager.actionDescriptors;
				}
				return _descriptors;
			}
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Action Type", "Action which needs to be performed.")]
		public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.MercyAction;

		[ApexSerialization]
		public float score = 10.0f;

		public override float Score(IAIContext context, PersonObject person)
		{
			ActionDescriptor actionDescriptor = this.Descriptors.FindByType(actionType);
			if (person.IsBelowHpPercent(actionDescriptor.maxTargetHpPercent))
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
