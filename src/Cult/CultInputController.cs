/*
 * Overrides the input controller's destination handling so that a move order sends the local
 * player's selected squad to the terrain point under the given position. The position is raycast
 * through the main camera against the terrain layer for up to 1000 units. If the hit collider
 * carries an InvalidDestinationComponent that covers the point, the order is dropped. Otherwise
 * the selection is moved, and each PersonObject in the squad is also given the new destination
 * through the local player.
 */
using UnityEngine;
using Apex;
using Apex.Services;
using Apex.Workflows;
using Apex.Input;
using Apex.WorldGeometry;
using Apex.Units;
using System;

namespace Cult
{
    public class CultInputController : InputController
    {
        /// <summary>Sets the destination of selected units.</summary>
        /// <param name="destination">The destination facade.</param>
        /// <param name="append">If <c>true</c> the current order is appended, otherwise the current order is replaced.</param>
        public override void SetDestination(Vector3 destination, bool append)
        {
            var actualSquad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
            RaycastHit hit = new RaycastHit();
            // Nothing happens when the squad is empty or the ray misses terrain.
            if (actualSquad.IsAnySelected)
                if (Apex.SharedUnityExtensions.ScreenToLayerHit(UnityServices.mainCamera, destination, Layers.terrain, 1000, ref hit))
                {
                    actualSquad.UseOnAll(member =>
                    {
                    });
                    InvalidDestinationComponent invalid = hit.collider.GetComponent<InvalidDestinationComponent>();
                    // The point is accepted when there is no marker, or when the marker covers
                    // neither the whole transform nor, through its sub-area, the hit point.
                    if (invalid == null || (!invalid.entireTransform && !invalid.onlySubArea.Contains(hit.point)))
                    {
                        var selection = GameServices.gameStateManager.unitSelection.selected;
                        selection.MoveTo(hit.point, append);

                        actualSquad.UseOnAll(member =>
                        {
                            // Only members that are PersonObject get the extra player-side order;
                            // other members move only through the selection's MoveTo.
                            var person = member as PersonObject;
                            if (person != null)
                            {
                                CGC.i.PlayersControler.localPlayer.OrderNewDestination(hit.point, person);
                            }
                        });
                    }
                }
        }
    }
}
