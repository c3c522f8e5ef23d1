/*
 * Adds a healing-area indicator to the headquarters selection visuals. Selecting shows the
 * indicator and runs a short coroutine that grows its scale from 95% of the healing area size
 * towards the full size; deselecting hides it. The handle of the running coroutine is kept so that
 * OnDisable can stop it.
 */
using UnityEngine;
using System.Collections;

namespace Cult
{
    public class HqSelectionVisualisation : BuildingSelectionVisualisation
    {
        [SerializeField] private GameObject healingAreaObject;

        private float _indicatorLerpToSize;
        private Projector _projector;
        private Coroutine _startLerpingHealingIndicatorSize;
        private float healingAreaSize = 10f;
        private float _lerpOfTime = 0.025f;
        private float step = 0.01f;

        protected override void Start()
        {
            base.Start();

            healingAreaObject.SetActive(false);

            // With healingAreaSize at 10, the indicator starts each selection at 9.5.
            _indicatorLerpToSize = healingAreaSize * 0.95f;
        }

        private void OnDisable()
        {
            if (_startLerpingHealingIndicatorSize != null)
            {
                StopCoroutine(_startLerpingHealingIndicatorSize);
                _startLerpingHealingIndicatorSize = null;
            }
        }

        public override void OnSelect(OnMapObject mapObject)
        {
            base.OnSelect(mapObject);

            healingAreaObject.SetActive(true);

            // The target size comes first and the start size second, because the coroutine lerps
            // from its second argument to its first.
            StartLerpingHealingIndicatorSize(healingAreaSize, _indicatorLerpToSize);
        }

        internal override void OnDeselect(OnMapObject mapObject)
        {
            base.OnDeselect(mapObject);

            healingAreaObject.SetActive(false);
        }

        public void StartLerpingHealingIndicatorSize(float scaleOfAction, float changedScale)
        {
            // Coroutines cannot be started on an inactive GameObject, so the lerp is skipped while
            // this object is inactive.
            if (gameObject.activeSelf)
            {
                _startLerpingHealingIndicatorSize = StartCoroutine(StartLerpHealingIndicatorSize(scaleOfAction, changedScale));
            }
        }

        private IEnumerator StartLerpHealingIndicatorSize(float scaleOfAction, float changedScale)
        {
            float counter = 0;

            // With a 0.025 window and 0.01 steps, the scale goes to 9.7 and then 9.9. The third
            // step reaches 0.03, writes no scale and ends the loop, so the last scale written
            // stays just below full size.
            while (counter < _lerpOfTime)
            {
                counter += step;
                if (counter < _lerpOfTime)
                {
                    var newSize = Mathf.Lerp(changedScale, scaleOfAction, counter / _lerpOfTime);

                    healingAreaObject.transform.localScale = new Vector3(newSize, newSize, newSize);
                }
                yield return new WaitForSeconds(step);
            }

            _startLerpingHealingIndicatorSize = null;
        }
    }
}
