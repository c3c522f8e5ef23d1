// Plain stand-in for the Apex library's path finding (Apex.PathFinding): path requests and results, and a path service that answers each request with a straight path from start to destination.
using System.Collections;
using System.Collections.Generic;
using Apex.LoadBalancing;
using Apex.WorldGeometry;
using UnityEngine;

namespace Apex.PathFinding
{
    public interface IPathNode : IPositioned
    {
    }

    public interface IPathRequest
    {
        Vector3 from { get; }

        Vector3 to { get; }

        INeedPath requester { get; }

        void Complete(PathResult result);
    }

    public class PathRequest : IPathRequest
    {
        public PathRequest(Vector3 from, Vector3 to, INeedPath requester)
        {
            this.from = from;
            this.to = to;
            this.requester = requester;
        }

        public Vector3 from { get; private set; }

        public Vector3 to { get; private set; }

        public INeedPath requester { get; private set; }

        public void Complete(PathResult result)
        {
            if (requester != null)
            {
                requester.ConsumePathResult(result);
            }
        }
    }

    /// <summary>
    /// A path point.
    /// </summary>
    public class Position : IPathNode
    {
        public Position(Vector3 position)
        {
            this.position = position;
        }

        public Vector3 position { get; private set; }
    }

    /// <summary>
    /// The nodes of a path in walking order; Pop takes the next one off.
    /// </summary>
    public class Path : IEnumerable<IPositioned>
    {
        private readonly List<IPositioned> _nodes;

        public Path(IEnumerable<IPositioned> nodes)
        {
            _nodes = new List<IPositioned>(nodes);
        }

        public int count
        {
            get { return _nodes.Count; }
        }

        public IPositioned Peek()
        {
            return _nodes[0];
        }

        public IPositioned Pop()
        {
            var node = _nodes[0];
            _nodes.RemoveAt(0);
            return node;
        }

        public IEnumerator<IPositioned> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }
    }

    public class PathResult
    {
        public PathResult(PathingStatus status, Path path, IPathRequest originalRequest)
        {
            this.status = status;
            this.path = path;
            this.originalRequest = originalRequest;
        }

        public PathingStatus status { get; private set; }

        public Path path { get; private set; }

        public IPathRequest originalRequest { get; private set; }
    }

    /// <summary>
    /// Answers a request with the straight line from start to destination, after checking both ends
    /// against the grids.
    /// </summary>
    public class StraightPathingEngine : IPathingEngine
    {
        public void ProcessRequest(IPathRequest request)
        {
            request.Complete(FindPath(request));
        }

        public IEnumerator ProcessRequestCoroutine(IPathRequest request)
        {
            ProcessRequest(request);
            yield break;
        }

        private static PathResult FindPath(IPathRequest request)
        {
            var grids = GridManager.instance;
            var startGrid = grids.GetGrid(request.from);
            if (startGrid == null)
            {
                return new PathResult(PathingStatus.StartOutsideGrid, null, request);
            }

            var endGrid = grids.GetGrid(request.to);
            if (endGrid == null)
            {
                return new PathResult(PathingStatus.EndOutsideGrid, null, request);
            }

            if (!endGrid.GetCell(request.to).IsWalkableToAll())
            {
                return new PathResult(PathingStatus.DestinationBlocked, null, request);
            }

            // The path holds a single node, the destination, with the start left out, and no cell
            // between the two ends is checked, so a blocked cell on the way doesn't stop it; the
            // library's real engine searches the grid for a route that goes around blocked cells.
            var path = new Path(new IPositioned[] { new Position(request.to) });
            return new PathResult(PathingStatus.Complete, path, request);
        }
    }

    /// <summary>
    /// Queues requests and answers them, highest priority first, on the next frame.
    /// </summary>
    public class PathService : IPathService, ILoadBalanced
    {
        private sealed class Queued
        {
            public IPathRequest request;
            public int priority;
        }

        private readonly List<Queued> _queue = new List<Queued>();
        private readonly IPathingEngine _engine = new StraightPathingEngine();
        private LoadBalancer _balancer;

        public bool repeat
        {
            get { return true; }
        }

        public void QueueRequest(IPathRequest request)
        {
            QueueRequest(request, 0);
        }

        public void QueueRequest(IPathRequest request, int priority)
        {
            var balancer = LoadBalancer.defaultBalancer;
            if (_balancer == null)
            {
                balancer.Add(this, 0f, false);
                _balancer = balancer;
            }

            // Stable: requests of equal priority keep their order.
            int index = _queue.Count;
            while (index > 0 && _queue[index - 1].priority < priority)
            {
                index--;
            }

            _queue.Insert(index, new Queued { request = request, priority = priority });
        }

        public float? ExecuteUpdate(float deltaTime, float nextInterval)
        {
            var batch = _queue.ToArray();
            _queue.Clear();
            for (int i = 0; i < batch.Length; i++)
            {
                _engine.ProcessRequest(batch[i].request);
            }

            return null;
        }

        public void Dispose()
        {
            _queue.Clear();
            if (_balancer != null)
            {
                _balancer.Remove(this);
                _balancer = null;
            }
        }
    }

    /// <summary>
    /// The unit's priority for its path requests.
    /// </summary>
    public class PathOptionsComponent : MonoBehaviour
    {
        public int pathingPriority;
    }
}
