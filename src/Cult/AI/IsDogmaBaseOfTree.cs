/*
 * Scores a candidate dogma by whether it is the base of a dogma tree. It returns _score or 0, and
 * _not swaps the two.
 */
using Apex.AI;
using Apex.Serialization;
using static Cult.Dogma;

namespace Cult.AI
{
    public class IsDogmaBaseOfTree : OptionScorerBase<PossibleDogmas>
    {
        [ApexSerialization] private float _score;
        [ApexSerialization] private bool _not;

        public override float Score(IAIContext context, PossibleDogmas option)
        {
            if (IsBaseOfTree(option))
            {
                return _not ? 0 : _score;
            }

            return _not ? _score : 0;
        }
    }
}
