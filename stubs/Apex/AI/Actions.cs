// Plain stand-in for the Apex Utility AI library's actions (ActionBase, ActionWithOptions<T>, CompositeAction): option choosing sums every enabled option scorer per option and takes the highest.
using System.Collections.Generic;
using Apex.Serialization;

namespace Apex.AI
{
    /// <summary>
    /// What a winning qualifier does.
    /// </summary>
    public abstract class ActionBase
    {
        public abstract void Execute(IAIContext context);
    }

    /// <summary>
    /// An action that picks among options with its option scorers.
    /// </summary>
    public abstract class ActionWithOptions<T> : ActionBase
    {
        [ApexSerialization]
        protected List<IOptionScorer<T>> _scorers = new List<IOptionScorer<T>>();

        public IList<IOptionScorer<T>> scorers
        {
            get { return _scorers; }
        }

        /// <summary>
        /// The option with the highest summed score; the first one on a tie, default(T) when there
        /// are no options.
        /// </summary>
        protected T GetBest(IAIContext context, IList<T> options)
        {
            T best = default(T);
            float bestScore = float.NegativeInfinity;
            for (int i = 0; i < options.Count; i++)
            {
                float score = ScoreOption(context, options[i]);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = options[i];
                }
            }

            return best;
        }

        /// <summary>
        /// Replaces the content of scoredOptions with every option and its summed score, in option order.
        /// </summary>
        protected void GetAllScores(IAIContext context, IList<T> options, IList<ScoredOption<T>> scoredOptions)
        {
            scoredOptions.Clear();
            for (int i = 0; i < options.Count; i++)
            {
                scoredOptions.Add(new ScoredOption<T>(options[i], ScoreOption(context, options[i])));
            }
        }

        private float ScoreOption(IAIContext context, T option)
        {
            float sum = 0f;
            for (int i = 0; i < _scorers.Count; i++)
            {
                if (!_scorers[i].isDisabled)
                {
                    sum += _scorers[i].Score(context, option);
                }
            }

            return sum;
        }
    }

    /// <summary>
    /// Runs several actions in order, so one qualifier can do more than one thing.
    /// </summary>
    public sealed class CompositeAction : ActionBase
    {
        [ApexSerialization]
        public List<ActionBase> actions = new List<ActionBase>();

        public override void Execute(IAIContext context)
        {
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].Execute(context);
            }
        }
    }
}
