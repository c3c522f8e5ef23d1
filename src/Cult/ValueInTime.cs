/*
 * Counts increments and reports how many arrived during the last completed time interval.
 * Increment adds to a running total. Update is polled repeatedly; once more than the interval has
 * passed, it stores the total's growth since the previous snapshot as ValueInInterval.
 */
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class ValueInTime
    {
        #region members

        [SerializeField] private int _valueInInterval = 0;

        private int _history = 0;
        private int _historySnapshot = 0;

        private float _timeInterval;
        private float _lastTimeInterval = 0.0f;

        #endregion

        #region constructors

        public ValueInTime(float timeInterval)
        {
            _timeInterval = timeInterval;
        }

        public ValueInTime(int baseValue, float timeInterval)
        {
            _valueInInterval = baseValue;
            _timeInterval = timeInterval;
        }

        #endregion

        #region properties

        public int ValueInInterval
        {
            get
            {
                return _valueInInterval;
            }
        }

        #endregion

        #region public

        public void Increment(int value = 1)
        {
            _history += value;
        }

        public void Update()
        {
            if (CGC.time - _lastTimeInterval > _timeInterval)
            {
                _lastTimeInterval = CGC.time;

                // Example: history 12 and snapshot 5 give 7 for the interval, and 12 becomes the
                // new snapshot.
                _valueInInterval = _history - _historySnapshot;
                _historySnapshot = _history;
            }
        }

        /// <summary>
        /// ValueInInterval keeps its last value until the next interval completes.
        /// </summary>
        public void Reset()
        {
            _history = 0;
            _historySnapshot = 0;
        }

        #endregion
    }
}
