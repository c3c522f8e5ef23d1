/*
 * Groups the pathfinding contracts. Consumers receive a PathResult, and a disposable service
 * queues requests, optionally with a priority. Pre-processors expose a priority and a boolean
 * pre-processing step. Portal nodes link to a partner node and give costs and heuristics, and
 * factories create cell cost strategies.
 */
using System;
using Apex.PathFinding.MoveCost;
using Apex.WorldGeometry;
using UnityEngine;

namespace Apex.PathFinding
{
    public interface INeedPath
    {

        void ConsumePathResult(PathResult result);

    }

    public interface IPathService : IDisposable
    {

        void QueueRequest(IPathRequest request);

        /// <summary>
        /// This overload also takes an integer priority for the request.
        /// </summary>
        void QueueRequest(IPathRequest request, int priority);
    }

    public interface IRequestPreProcessor
    {

        int priority { get; }

        bool PreProcess(IPathRequest request);
    }

    public interface IPortalNode : IPathNode, IGridCell, IPositioned
    {

        GridPortal portal { get; }

        IPortalNode partner { get; }

        int GetHeuristic(IPathNode node, IPathNode goal, IMoveCost moveCostProvider);

        int GetCost(IPositioned from, IPositioned to, IMoveCost costProvider);

        IGrid Execute(Transform unit, IPositioned to, Action callWhenComplete);
    }

    public interface ISmoothPaths
    {

        Path Smooth(IPathNode goal, int maxPathLength, IPathRequest request, ICellCostStrategy costStrategy);
    }

    public interface ICellCostStrategyFactory
    {
        ICellCostStrategy CreateCostStrategy();
    }
}
