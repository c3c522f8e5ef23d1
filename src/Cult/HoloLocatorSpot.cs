/*
 * Holds one worker position at a locator transform, and its state: Empty, Booked by a candidate,
 * Occupied by a hired person, or Blocked when beyond the cap. The same _occupant field serves both
 * booking and hiring, and only hiring marks the person as occupying the building. Every assignment
 * to State runs the subscribed callbacks, which listeners use to refresh their visuals.
 */
using UnityEngine;
using System;

namespace Cult
{
    [Serializable]
    public class HoloLocatorSpot
    {
        private enum EState
        {
            Empty,
            Booked,
            Occupied,
            Blocked,
        }

        private Action _onStateChanged;

        internal readonly Transform parent;
        private EState _state;
        private EState State
        {
            get => _state;
            // Callbacks fire on every assignment, even when the new value equals the old one.
            set
            {
                _state = value;
                ChangeState();
            }
        }

        private void ChangeState()
        {
            if (_onStateChanged != null)
            {
                _onStateChanged();
            }
        }

        private PersonObject _occupant;

        internal HoloLocatorSpot(Transform parent)
        {
            this.parent = parent;
        }

        internal PersonObject Occupant => _occupant;

        internal bool IsFree => State == EState.Empty ||
                                State == EState.Booked;

        public bool IsEmpty => State == EState.Empty;
        public bool IsBooked => State == EState.Booked;
        public bool IsOccupied => State == EState.Occupied;
        internal Vector3 Position => parent.position;

        internal void SetInitialState(bool canBeOccupied)
        {
            // A spot that is already Empty is left alone, so no callback fires. A disabled spot is
            // set to Blocked, and its callbacks fire even if it was already Blocked.
            if (canBeOccupied)
            {
                if (State != EState.Empty)
                {
                    State = EState.Empty;
                }
            }
            else
            {
                State = EState.Blocked;
            }
        }

        internal PersonObject ReleaseOccupant()
        {
            PersonObject oldOccupant = _occupant;
            // Clears the occupying flag for booked and hired people alike, then empties the spot
            // and returns the former occupant.
            _occupant.IsOccupingBuilding = false;
            _occupant = null;
            State = EState.Empty;

            return oldOccupant;
        }

        internal void HireOccupant(PersonObject candidate)
        {
            candidate.IsOccupingBuilding = true;
            _occupant = candidate;
            State = EState.Occupied;
        }

        internal void Book(PersonObject candidate)
        {
            _occupant = candidate;
            State = EState.Booked;
        }

        /// <summary>
        /// Compares only the stored person, so this is also true while that person is hired.
        /// </summary>
        internal bool IsBookedBy(PersonObject candidate)
        {
            return _occupant == candidate;
        }

        internal bool IsHired(OnMapObject candidate)
        {
            return State == EState.Occupied && _occupant == candidate;
        }

        /// <summary>
        /// Returns an action that removes this exact callback; callers collect it to unsubscribe
        /// later.
        /// </summary>
        internal Action RegisterOnStateChanged(Action onStateChanged)
        {
            _onStateChanged += onStateChanged;
            return () =>
            {
                _onStateChanged -= onStateChanged;
            };
        }
    }
}
