/*
 * Keeps a list of map objects reported as attacked and cycles through them. Entries are dropped
 * once they have not been attacked within the configured interval. Attacked adds an object without
 * duplicates. GetNextAttackedOnMapObject first prunes stale entries, then steps an index backward
 * and wraps to the end, so repeated calls rotate through the remaining entries and return null
 * when none are left.
 */
using System.Linq;
using UnityEngine;
using Cult;
using System.Collections.Generic;

namespace Cult {
    public class AttackedOnMapObjects
    {
        private GameMechanicsParameters.TimePeriods _timePeriods;
        /// <summary>
        /// Read lazily, so GameFlowController.i and its parameters must exist by the first
        /// GetNextAttackedOnMapObject call.
        /// </summary>
        private GameMechanicsParameters.TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }
                return _timePeriods;
            }
        }

        private int _lastAttackedIndex;
        private List<OnMapObject> _attackedOnMapObjects = new List<OnMapObject>();

        internal void Attacked(OnMapObject onMapObject)
        {
            // Duplicates are skipped, so reporting the same object again only matters through its
            // own LastTimeBeingAttacked.
            if (!_attackedOnMapObjects.Any(unit => unit == onMapObject))
            {
                _attackedOnMapObjects.Add(onMapObject);
            }
        }

        internal OnMapObject GetNextAttackedOnMapObject()
        {
            var delay = TimePeriods.beingAttackedInterval;
            for (var i = _attackedOnMapObjects.Count - 1; i >= 0; i--)
            {
                // Time.timeSinceLevelLoad restarts with each level, so these timestamps compare on
                // the same clock.
                var passed = Time.timeSinceLevelLoad - _attackedOnMapObjects[i].LastTimeBeingAttacked;
                if (passed > delay)
                {
                    _attackedOnMapObjects.RemoveAt(i);
                    _lastAttackedIndex--;
                }
            }
            // Example with three entries and the index at 0: it becomes -1, which wraps to 2; the
            // next calls give 1, then 0, then 2 again. With no entries it wraps to -1 and null is
            // returned.
            _lastAttackedIndex--;
            _lastAttackedIndex = _lastAttackedIndex < 0 ? _attackedOnMapObjects.Count - 1 : _lastAttackedIndex;
            return _attackedOnMapObjects.Count > 0 ? _attackedOnMapObjects[_lastAttackedIndex] : null;
        }
    }
}
