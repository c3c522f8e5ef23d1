/*
 * Scores whether the context's computer player can use an action, judged one of two ways depending
 * on the action's descriptor.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult
{
	public sealed class CultCanAffordAction : ContextualScorerBase
	{
		[ApexSerialization]
		public ActionBase.PossibleActions actionType;

		private ActionDescriptor _actionDescriptor;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		public override float Score(IAIContext context)
		{
			// The descriptor is cached and looked up again only when actionType no longer matches
			// the cached one.
			if (_actionDescriptor == null || _actionDescriptor.actionType != actionType)
			{
				_actionDescriptor = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(actionType);
			}
			var player = ((global::Cult.AI.NonHumanPlayerContext)context).ComputerPlayer;

			PersonObject personObject = null;
			if (context is global::Cult.AI.PersonContext)
			{
				personObject = ((global::Cult.AI.PersonContext)context).personObject;
			}

			// Actions with a faith threshold above zero are judged only by the person's
			// CanUseFaithForSkill, and player affordability is not checked for them. A context
			// that is not a PersonContext has no person, so it fails here.
			if (_actionDescriptor.faithPercentThresholdToUse > 0)
			{
				if (personObject == null || !personObject.CanUseFaithForSkill(_actionDescriptor))
				{
					return (not ? score : 0f);
				}
				else
				{
					return (not ? 0f : score);
				}
			}

			if (player.CanAffordAction(_actionDescriptor))
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
