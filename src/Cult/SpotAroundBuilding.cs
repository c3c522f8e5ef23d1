/*
 * A fixed walkable position near a building, with an occupied flag. The manager hands out the
 * first unoccupied one, and Free makes it available again.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class SpotAroundBuilding
    {
        private bool _occupied;

        public SpotAroundBuilding(UnityEngine.Vector3 spotPosition)
        {
            Position = spotPosition;
        }

        internal UnityEngine.Vector3 Position { get; }
        internal bool Occupied => _occupied;

        public void Occupy()
        {
            _occupied = true;
        }

        public void Free()
        {
            _occupied = false;
        }
    }
}
