/*
 * Tracks the map object under the cursor with a grace period. For 0.75 seconds after the target
 * becomes null, PointingAt still returns the previous object, so brief gaps do not drop the
 * target. HasTarget uses the same delayed value.
 */
using Cult;
using UnityEngine;

namespace Cult
{
    public class MousePointing
    {
        private const float NULLIFY_DELAY = 0.75f;
        private float _nullifiedTimeStamp;
        private OnMapObject _pointingAt;
        private OnMapObject _lastPointingAt;

        internal OnMapObject PointingAt
        {
            get
            {
                // Example: the target is cleared at CGC.time 10.0; a read at 10.5 returns the
                // previous object and one at 10.8 returns null. Setting a new object ends the
                // grace period at once.
                if (_pointingAt == null && CGC.time - _nullifiedTimeStamp < NULLIFY_DELAY)
                {
                    return _lastPointingAt;
                }
                return _pointingAt;
            }
            set
            {
                // Only the first null after a target records the timestamp and the remembered
                // object.
                if (value == null && _pointingAt != null)
                {
                    _nullifiedTimeStamp = CGC.time;
                    _lastPointingAt = _pointingAt;
                }
                _pointingAt = value;
            }
        }

        internal bool HasTarget
        {
            get
            {
                return PointingAt != null;
            }
        }
    }
}
