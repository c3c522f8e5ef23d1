/*
 * Scores a person by whether it belongs to an AI squad, optionally treating the computer player's
 * solo prophet squad as no squad, and not inverts the result. The contextual Score overload takes
 * the person from a PersonContext and reuses the option overload.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult.AI
{
	public sealed class PersonIsInSquad : OptionScorerBase<PersonObject>, IContextualScorer, ICanBeDisabled
	{
		[ApexSerialization]
		public bool not;

		[ApexSerialization]
		private bool _ignoreProphetSoloSquad = false;

		[ApexSerialization]
		public float score = 10.0f;

		public override float Score(IAIContext context, PersonObject person)
		{
			var isInSquad = (person.myAiSquad != null);
			if (isInSquad && _ignoreProphetSoloSquad)
			{
				// The solo squad is excluded only when the person's cult belongs to a
				// ComputerPlayer; otherwise any squad counts.
				var computerPlayer = person.Cult.player as ComputerPlayer;
				if (computerPlayer != null)
				{
					isInSquad = (person.myAiSquad != computerPlayer.SoloProphetSquad);
				}
			}

			if (not)
			{
				isInSquad = !isInSquad;
			}

			return isInSquad ? score : 0.0f;
		}

		public new float Score(IAIContext context)
		{
			var personContext = (PersonContext)context;
			return Score(context, personContext.personObject);
		}
	}
}
