/*
 * Hands out standing positions in rings around a building's position. The constructor precomputes
 * three rings of up to 31 walkable points at radii 22, 27 and 32. OccupySpot returns the first
 * unoccupied point in ring order and adds a further ring only when every point is taken; FreeSpot
 * returns a point for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class SpotAroundBuildingManager
    {
        private List<SpotAroundBuilding> _spots = new List<SpotAroundBuilding>();
        private UnityEngine.Vector3 _center;
        private float _actualRadius;

        private const float BASIC_RADIUS = 22f;
        private const int SLOTS_PER_CIRCLE = 31;
        private const int CIRCLES_COUNT = 3;
        private const float DISTANCE_BETWEEN_CIRCLES = 5;

        private float? _angleBetweenUnits;

        private float AngleBetweenUnits
        {
            get
            {
                if (_angleBetweenUnits == null)
                {
                    // SpreadFactor is (int)(31 * 0.25) = 7, so each step turns 7/31 of a full
                    // circle, about 1.42 radians.
                    _angleBetweenUnits = 2 * Mathf.PI * SpreadFactor / SLOTS_PER_CIRCLE;
                }

                return _angleBetweenUnits.Value;
            }
        }

        private int? _spreadFactor;
        private int SpreadFactor
        {
            get
            {
                if (_spreadFactor == null)
                {
                    _spreadFactor = (int)(SLOTS_PER_CIRCLE * 0.25f);
                }

                return _spreadFactor.Value;
            }
        }

        public SpotAroundBuildingManager(Building building)
        {
            _center = building.transform.position;
            _actualRadius = BASIC_RADIUS;
            
            InitializeSpots();
        }

        private void InitializeSpots()
        {
            SpawnSpots(CIRCLES_COUNT);
        }

        private void SpawnSpots(int circlesCount)
        {
            for (int circle = 0; circle < circlesCount; circle++)
            {
                int slot = 0;
                float angle = 0;
                // Because 7 and 31 share no factor, the 31 steps land on all 31 evenly spaced
                // angles once each, in the order 0, 7, 14, 21, 28, 4 and so on in thirty-firsts,
                // so consecutive slots are far apart.
                for (; slot < SLOTS_PER_CIRCLE; slot++)
                {
                    var position = _center - new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * _actualRadius;

                    // Unwalkable points are dropped, so a ring may hold fewer than 31 spots.
                    if (MovementCommander.IsWalkable(position))
                    {
                        SpotAroundBuilding spot = new SpotAroundBuilding(position);
                        _spots.Add(spot);
                    }

                    angle += AngleBetweenUnits;
                }

                // The radius keeps growing across calls, so the first extra ring uses 37 and the
                // next 42.
                _actualRadius += DISTANCE_BETWEEN_CIRCLES;
            }
        }

        /// <summary>
        /// When all spots are full, a new outer ring is added and the search repeats. If a ring
        /// yields no walkable spot, null is returned.
        /// </summary>
        public SpotAroundBuilding OccupySpot()
        {
            SpotAroundBuilding spot = _spots.FirstOrDefault(candidate => !candidate.Occupied);

            if (spot != null)
            {
                spot.Occupy();
            }
            else
            {
                Debug.Log("Spawning additional spots!");
                int spotsBefore = _spots.Count;
                SpawnAdditionalSpots();
                // The radius grew even when nothing was added, so a later call tries a wider ring.
                if (_spots.Count > spotsBefore)
                {
                    spot = OccupySpot();
                }
            }

            return spot;
        }

        private void SpawnAdditionalSpots()
        {
            SpawnSpots(1);
        }

        public void FreeSpot(SpotAroundBuilding spot)
        {
            // The spot stays in the list, so OccupySpot can hand it out again.
            spot.Free();
        }
    }
}
