// Plain stand-in for the Apex Utility AI library's option visualizer base (Apex.AI.Visualization): a component whose subclasses supply the options of an ActionWithOptions and draw their scores.
using System.Collections.Generic;
using UnityEngine;

namespace Apex.AI.Visualization
{
    public abstract class ActionWithOptionsVisualizerComponent<TAction, TData> : MonoBehaviour
        where TAction : ActionWithOptions<TData>
    {
        protected abstract IList<TData> GetOptions(IAIContext context);

        protected abstract void DrawGUI(IList<ScoredOption<TData>> data);

        protected abstract void DrawGizmos(IList<ScoredOption<TData>> data);
    }
}
