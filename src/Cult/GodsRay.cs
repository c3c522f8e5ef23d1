/*
 * Slides this pooled object from a start to a target position over successive frames, then hides a
 * linked object and despawns itself through the pool manager. SetStartingValues arms a run and
 * Update advances it.
 */
using UnityEngine;

namespace Cult
{
    public class GodsRay : MonoBehaviour
    {
        private float _step = 0.1f;
        private bool _activated = false;
        private float _progress = 0;
        private Vector3 _startingPosition;
        private Vector3 _targetPosition;
        public GameObject toDeactivate;

        void Update()
        {
            if (_activated)
            {
                if (_progress <= 1)
                {
                    transform.position = Vector3.Lerp(_startingPosition, _targetPosition, _progress);
                    // Progress grows by 0.1 per frame, so the move takes about ten frames whatever
                    // the frame time.
                    _progress += _step;
                }

                if (_progress >= 1)
                {
                    // Despawning only happens while toDeactivate is active; otherwise the ray
                    // stays activated and rechecks every frame.
                    if (toDeactivate.activeSelf)
                    {
                        toDeactivate.SetActive(false);
                        _activated = false;
                        CGC.i.poolManager.Despawn(this.gameObject, 0);
                    }
                }
            }
        }

        internal void SetStartingValues(Vector3 startingPosition, Vector3 targetPosition)
        {
            _startingPosition = startingPosition;
            _targetPosition = targetPosition;
            _progress = 0;
            toDeactivate.SetActive(true);
            _activated = true;
        }
    }
}
