/*
 * Forwards a time value to the first ProgressRadialBehaviour found on this object or its children.
 */
using UnityEngine;
using ProgressBar;

namespace Cult
{
    public class UpgradeTimer : MonoBehaviour
    {
        public float currentTime;

        private bool _initializedAlready;
        private ProgressRadialBehaviour _progressRadial;

        #region Properties
        internal ProgressRadialBehaviour ProgressRadial
        {
            get {
                // The lookup runs only once. If nothing is found, the null result is cached and
                // the search is not repeated.
                if(!_initializedAlready)
                {
                    _initializedAlready = true;
                    _progressRadial = GetComponentInChildren<ProgressRadialBehaviour>();
                }

                return _progressRadial;
            }
        }
        #endregion

        internal void SetTime(float time)
        {
            ProgressRadial.SetFillerSize(time);
        }
    }
}
