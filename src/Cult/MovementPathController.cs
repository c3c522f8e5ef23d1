/*
 * Draws the current route of the unit owned by the parent PersonObject into two line renderers:
 * the one on this object and a separately assigned map renderer. Awake must run first, since it
 * caches the local renderer, the parent PersonObject and the reusable point list. Each
 * DrawMovementPath call rebuilds the point list from the unit's live path data and pushes it to
 * both renderers. HideMovementPath only deactivates the two renderer objects, and the next draw
 * turns them back on.
 */
using System.Collections.Generic;
using Apex.PathFinding;
using Apex.Steering;
using Apex.WorldGeometry;
using UnityEngine;

namespace Cult
{
    public class MovementPathController : MonoBehaviour
    {
        private PersonObject pObj;

        public LineRenderer mapLineRenderer;
        private LineRenderer lineRenderer;

        private float currentShowTime;
        private List<Vector3> givenPath;
        private bool isActive;

        void Awake()
        {
            lineRenderer = GetComponent<LineRenderer>();
            pObj = GetComponentInParent<PersonObject>();
            givenPath = new List<Vector3>();
        }

        public void DrawMovementPath()
        {
            if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.showMovementPath)
            {
                return;
            }
            var offset = new Vector3(0f, 1.5f, 0f);
            var unit = pObj.MovementCommander.unit;
            if (unit == null || !unit.isMovable)
            {
                return;
            }

            lineRenderer.gameObject.SetActive(true);
            mapLineRenderer.gameObject.SetActive(true);

            // Cleared on every call, so repeated draws replace the old route instead of growing
            // it.
            givenPath.Clear();

            var currentPosition = unit.position;

            // When the unit is between nodes, the route starts with a segment from its position to
            // the next node, and later segments continue from that node.
            if (unit.nextNodePosition.HasValue)
            {
                currentPosition = unit.nextNodePosition.Value;
                givenPath.Add(unit.position + offset);
                givenPath.Add(currentPosition + offset);
            }

            if (unit.currentPath != null)
            {
                foreach (IPositioned subpathNode in unit.currentPath)
                {
                    // Portal nodes add no points, so the line jumps straight from the previous
                    // node to the next non-portal node.
                    if (subpathNode is IPortalNode)
                    {
                        continue;
                    }
                    // Each node adds a start and an end point. Nodes A then B give the points
                    // current, A, A, B, so segment ends repeat.
                    givenPath.Add(currentPosition + offset);
                    givenPath.Add(subpathNode.position + offset);
                    currentPosition = subpathNode.position;
                }
            }

            if (unit.currentWaypoints != null)
            {
                foreach (Vector3 v in unit.currentWaypoints)
                {
                    // Waypoints are added as single points after the path, so the line runs on
                    // from the last path point through each waypoint.
                    givenPath.Add(v + offset);
                }
            }

            if (lineRenderer != null)
            {
                lineRenderer.positionCount = givenPath.Count;
                lineRenderer.SetPositions(givenPath.ToArray());
            }

            if (mapLineRenderer != null)
            {
                mapLineRenderer.positionCount = givenPath.Count;
                mapLineRenderer.SetPositions(givenPath.ToArray());
            }
        }

        public void HideMovementPath()
        {
            lineRenderer.gameObject.SetActive(false);
            mapLineRenderer.gameObject.SetActive(false);
        }
    }
}
