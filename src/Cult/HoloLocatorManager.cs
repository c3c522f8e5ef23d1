/*
 * Manages a set of worker spots, each tied to a locator transform, through a book-then-hire flow.
 * TryToHire first reserves the nearest empty spot for a candidate and, on later calls, hires them
 * once they stand within reach of it. Count holds hires and _booked holds reservations; they
 * change with each hire or release and must match the spot states, because HasFreeSpot compares
 * their sum with the cap. UpdateHoloLocators replaces all spots, releasing the people on the old
 * ones, and SetMaxCap then blocks the spots beyond the cap and zeroes both counters.
 */
using System;
using System.Linq;
using UnityEngine;
using static Cult.GameMechanicsParameters;

namespace Cult
{
    [Serializable]
    public class HoloLocatorManager
    {
        private int _booked;
        private int _maxCup;
        private HoloLocatorSpot[] _holoLocatorSpots;
        private Distances _distances;

        /// <summary>
        /// Fetches the distance settings from the game flow controller on first use and caches
        /// them, so that controller must exist by the first reach check.
        /// </summary>
        protected Distances Distances
        {
            get
            {
                if (_distances == null)
                {
                    _distances = GameFlowController.i.GameMechanicsParameters.distances;
                }
                return _distances;
            }
        }

        internal enum Reason
        {
            Hired,
            Booked,
            Rejected
        }

        internal int Count { get; private set; }

        /// <summary>
        /// Reservations use up capacity too: with a cap of 3, one hire and one booking leave 3 - (1
        /// + 1) = 1, so a spot is still free.
        /// </summary>
        internal bool HasFreeSpot => _maxCup - (Count + _booked) > 0;

        /// <summary>
        /// Adds up the income of hired occupants only; booked spots add nothing.
        /// </summary>
        public int Income
        {
            get
            {
                var income = 0;
                foreach (var spot in _holoLocatorSpots)
                {
                    if (spot.IsOccupied)
                    {
                        income += spot.Occupant.Income;
                    }
                }
                return income;
            }
        }

        internal int MaxCap => _maxCup;

        /// <summary>
        /// Old occupants are released while the old array is still in place, because
        /// ConfigureHoloLocators replaces it. SetMaxCap must come after it so that it has spots to
        /// mark. On the first call there is no array, so nobody is released.
        /// </summary>
        public void UpdateHoloLocators(Transform[] holoLocatorsParents, int maxAttachedPeople)
        {
            if (_holoLocatorSpots != null)
            {
                FireOccupants();
            }

            ConfigureHoloLocators(holoLocatorsParents);
            SetMaxCap(maxAttachedPeople);
        }

        private void FireOccupants()
        {
            foreach (var spot in _holoLocatorSpots)
            {
                if (spot.IsOccupied)
                {
                    spot.ReleaseOccupant();
                }
            }
        }

        internal void ConfigureHoloLocators(Transform[] holoLocatorParents)
        {
            // Each call builds fresh spots, so earlier bookings and hires are not carried over.
            _holoLocatorSpots = holoLocatorParents
                .Select(spot => new HoloLocatorSpot(spot))
                .ToArray();
        }

        internal void SetMaxCap(int maxCup)
        {
            _maxCup = maxCup;
            // Spots are enabled in array order: with a cap of 2 and four spots, indexes 0 and 1
            // become usable and indexes 2 and 3 become Blocked.
            for (int i = 0; i < _holoLocatorSpots.Length; i++)
            {
                var canBeOccupied = i < maxCup;
                _holoLocatorSpots[i].SetInitialState(canBeOccupied);
            }
            // The counters restart at zero because every usable spot now stands Empty.
            _booked = 0;
            Count = 0;
        }

        private HoloLocatorSpot FindClosestEmptySpot(OnMapObject candidate)
        {
            var emptySpots = EmptySpots();

            // Only Empty spots qualify; booked, occupied and blocked ones are skipped. OrderBy is
            // stable, so among equally distant spots the first in array order wins.
            if (emptySpots.Any())
            {
                var occupantPosition = candidate.transform.position;
                var closestSpot = emptySpots
                    .OrderBy(spot => CalculateSqrMagnitude(spot, occupantPosition))
                    .First();

                return closestSpot;
            }

            return null;
        }

        private System.Collections.Generic.IEnumerable<HoloLocatorSpot> EmptySpots()
        {
            return _holoLocatorSpots.Where(spot => spot.IsEmpty);
        }

        private float CalculateSqrMagnitude(HoloLocatorSpot spot, Vector3 occupantPosition)
        {
            return (spot.Position - occupantPosition).sqrMagnitude;
        }

        /// <summary>
        /// Meant to be called repeatedly for the same candidate. The first call books the nearest
        /// empty spot and returns Booked with the position to walk to. Later calls return Booked
        /// until the candidate is within reach, and then Hired. Rejected, with a zero position,
        /// means no empty spot was found.
        /// </summary>
        internal Reason TryToHire(PersonObject candidate, out Vector3 spotPosition)
        {
            // Finds any spot whose stored occupant is this candidate; a spot keeps that reference
            // both while booked and while hired.
            var spot = FindSpotBookedBy(candidate);
            if (spot != null)
            {
                if (IsCandidateOnTheSpot(candidate, spot))
                {
                    spot.HireOccupant(candidate);
                    // The reservation becomes a hire, moving one unit from _booked to Count, so
                    // their sum is unchanged.
                    _booked--;
                    Count++;

                    spotPosition = spot.Position;

                    return Reason.Hired;
                }
                else
                {
                    spotPosition = spot.Position;

                    return Reason.Booked;
                }
            }

            var closestSpot = FindClosestEmptySpot(candidate);
            if (closestSpot != null)
            {
                closestSpot.Book(candidate);
                _booked++;

                spotPosition = closestSpot.Position;

                return Reason.Booked;
            }

            spotPosition = Vector3.zero;

            return Reason.Rejected;
        }

        private HoloLocatorSpot FindSpotBookedBy(PersonObject candidate)
        {
            return _holoLocatorSpots.FirstOrDefault(spot => spot.IsBookedBy(candidate));
        }

        /// <summary>
        /// True for a spot holding the candidate whether booked or hired, since the spot check
        /// compares only the stored person.
        /// </summary>
        internal bool IsBookedBy(PersonObject candidate)
        {
            return !(FindSpotBookedBy(candidate) == null);
        }

        internal void ReleaseOccupant(PersonObject occupant)
        {
            // Matches by stored occupant, so a candidate who has only booked a spot is released
            // too; a person found in no spot causes no change.
            var occupantSpot = _holoLocatorSpots.FirstOrDefault(spot => spot.Occupant == occupant);

            if (occupantSpot != null)
            {
                ReleaseSpot(occupantSpot);
            }
        }

        private PersonObject ReleaseSpot(HoloLocatorSpot occupantSpot)
        {
            // The state is read before the release, which resets the spot to Empty. A booked spot
            // decrements _booked; any other state decrements Count.
            if (occupantSpot.IsBooked)
            {
                _booked--;
            }
            else
            {
                Count--;
            }

            return occupantSpot.ReleaseOccupant();
        }

        private bool IsCandidateOnTheSpot(OnMapObject candidate, HoloLocatorSpot closestSpot)
        {
            var candidatePosition = candidate.Position;
            var reachedResourceHoloLocator = Distances.reachedResourceHoloLocator;
            // Squared distances avoid a square root: with a reach of 2 the limit is 4, so a
            // candidate 1.5 away (2.25) is on the spot and one 2.5 away (6.25) is not.
            return CalculateSqrMagnitude(closestSpot, candidatePosition) < reachedResourceHoloLocator * reachedResourceHoloLocator;
        }

        internal bool IsHired(OnMapObject onMapObject)
        {
            return _holoLocatorSpots.Any(spot => spot.IsHired(onMapObject));
        }

        /// <summary>
        /// Returns the live array, so callers see later state changes, but after a rebuild any
        /// array handed out earlier no longer belongs to the manager.
        /// </summary>
        internal HoloLocatorSpot[] GetHoloLocatorsArray()
        {
            return _holoLocatorSpots;
        }

        /// <summary>
        /// Releases whatever sits at index 0 through ReleaseSpot, which adjusts the matching
        /// counter, and returns the person who was there.
        /// </summary>
        public PersonObject FireFirst()
        {
            var spot = _holoLocatorSpots[0];
            return ReleaseSpot(spot);
        }
    }
}
