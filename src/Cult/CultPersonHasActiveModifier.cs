/*
 * Scores a candidate person by whether any entry in its modifier controller's list has the
 * requested modifier type. Duplicates make no difference, an empty list gives no match, and not
 * swaps score and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult
{
	public sealed class CultPersonHasActiveModifier : OptionScorerBase<PersonObject>
	{
		[ApexSerialization]
		public ModifierDescriptor.EModifierType requestedModifier;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		[ApexSerialization]
		public float score = 10.0f;

		public override float Score(IAIContext context, PersonObject person)
		{
			bool conditionFulfilled = person.modifierController.modifiers.Exists(x => x.modifierType == requestedModifier);

			if (conditionFulfilled)
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
