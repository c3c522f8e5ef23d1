// Plain stand-in for the Apex Utility AI library's decision graph (IUtilityAI, selector, qualifiers): a root selector picks the qualifier whose summed scorers score highest above its threshold, else the default qualifier, and runs its action.
using System;
using System.Collections.Generic;

namespace Apex.AI
{
    public interface IUtilityAI
    {
        Guid id { get; }

        string name { get; }

        /// <summary>
        /// Makes one decision for the context and runs the chosen action.
        /// </summary>
        void ExecuteOnce(IAIContext context);
    }

    /// <summary>
    /// A "sum of children" qualifier: its score is the sum of its enabled contextual scorers. An
    /// "all or nothing" one (allOrNothing) reads them in order and scores 0 at the first that does
    /// not score above the threshold, so a later scorer may rely on what an earlier one checked.
    /// </summary>
    public sealed class Qualifier
    {
        public float threshold;
        public bool allOrNothing;
        public readonly List<IContextualScorer> scorers = new List<IContextualScorer>();
        public ActionBase action;

        public float Score(IAIContext context)
        {
            float sum = 0f;
            for (int i = 0; i < scorers.Count; i++)
            {
                if (!scorers[i].isDisabled)
                {
                    float score = scorers[i].Score(context);
                    if (allOrNothing && score <= threshold)
                    {
                        return 0f;
                    }

                    sum += score;
                }
            }

            return sum;
        }
    }

    public sealed class Selector
    {
        public readonly List<Qualifier> qualifiers = new List<Qualifier>();
        public readonly Qualifier defaultQualifier = new Qualifier();

        /// <summary>
        /// The qualifier with the highest score strictly above its threshold (the first one on a
        /// tie), else the default qualifier.
        /// </summary>
        public Qualifier Select(IAIContext context)
        {
            Qualifier best = null;
            float bestScore = float.NegativeInfinity;
            for (int i = 0; i < qualifiers.Count; i++)
            {
                float score = qualifiers[i].Score(context);
                if (score > qualifiers[i].threshold && score > bestScore)
                {
                    bestScore = score;
                    best = qualifiers[i];
                }
            }

            return best ?? defaultQualifier;
        }
    }

    public sealed class UtilityAI : IUtilityAI
    {
        public readonly Selector rootSelector = new Selector();

        public UtilityAI(Guid id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public Guid id { get; private set; }

        public string name { get; private set; }

        public void ExecuteOnce(IAIContext context)
        {
            ActionBase action = rootSelector.Select(context).action;
            if (action != null)
            {
                action.Execute(context);
            }
        }
    }
}
