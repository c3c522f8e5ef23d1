/*
 * Minimal base for contextual scorers that only adds the serialized, editor-hidden disable flag
 * required by ICanBeDisabled.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public abstract class SimpleScorerBase : IContextualScorer, ICanBeDisabled
    {
        [ApexSerialization(defaultValue = false, hideInEditor = true)]
        public bool isDisabled { get; set; }

        public abstract float Score(IAIContext context);
    }
}
