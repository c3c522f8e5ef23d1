/*
 * Scores a person by whether its target chooser has any target for the configured kind of
 * interaction; _not flips the result before it is turned into score or zero.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult.AI
{
    public class HasValidTargetInRange : ContextualScorerBase
    {
        [ApexSerialization] private SpatialAwareness.UnitsToInteract _unitsToInteract;

        [ApexSerialization] private bool _not;

        public override float Score(IAIContext context)
        {
            var pContext = (PersonContext)context;
            var personObject = pContext.personObject;

            var result = personObject.TargetChooser.HasAnyTargetForInteraction(_unitsToInteract);

            if (_not)
                result = !result;

            return result ? score : 0f;
        }
    }
}
