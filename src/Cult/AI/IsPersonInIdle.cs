/*
 * Treats a person as idle when IsPersonMoving reports false, scoring that case unless _not is set,
 * which scores moving persons instead.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class IsPersonInIdle : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			if (!personObject.IsPersonMoving())
			{
				return (float)(this._not ? 0 : this.score);
			}
			return (float)(this._not ? this.score : 0);
		}

		[ApexSerialization]
		[FriendlyName("Not", "Inverse")]
		private bool _not;
	}
}
