// Plain stand-in for the Apex Utility AI library's scoring types (IAIContext, ICanBeDisabled, IContextualScorer, IOptionScorer<T>, ContextualScorerBase, OptionScorerBase<T>, ScoredOption<T>): the contracts that the project's scorers implement.
using Apex.Serialization;

namespace Apex.AI
{
    /// <summary>
    /// Marker for the per-decision data an AI is run with (supplied by an IContextProvider).
    /// </summary>
    public interface IAIContext
    {
    }

    /// <summary>
    /// A disabled scorer counts 0 wherever scores are summed.
    /// </summary>
    public interface ICanBeDisabled
    {
        bool isDisabled { get; set; }
    }

    public interface IContextualScorer : ICanBeDisabled
    {
        float Score(IAIContext context);
    }

    public interface IOptionScorer<T> : ICanBeDisabled
    {
        float Score(IAIContext context, T option);
    }

    /// <summary>
    /// Base of the scorers that make up a qualifier's score; score is the configured weight.
    /// </summary>
    public abstract class ContextualScorerBase : IContextualScorer
    {
        [ApexSerialization(defaultValue = 0f)]
        public float score;

        [ApexSerialization(defaultValue = false, hideInEditor = true)]
        public bool isDisabled { get; set; }

        public abstract float Score(IAIContext context);
    }

    /// <summary>
    /// Base of the scorers that rate one option of an ActionWithOptions.
    /// </summary>
    public abstract class OptionScorerBase<T> : IOptionScorer<T>
    {
        [ApexSerialization(defaultValue = false, hideInEditor = true)]
        public bool isDisabled { get; set; }

        public abstract float Score(IAIContext context, T option);
    }

    /// <summary>
    /// An option together with the summed score its option scorers gave it.
    /// </summary>
    public struct ScoredOption<T>
    {
        public T option;
        public float score;

        public ScoredOption(T option, float score)
        {
            this.option = option;
            this.score = score;
        }
    }
}
