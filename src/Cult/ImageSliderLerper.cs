/*
 * Eases an Image's fillAmount from its value at the last target change toward the new target over
 * BarsSettings.lerpInterval. The owner must call CustomUpdate every frame, and InstantSetValue
 * jumps to a value without easing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class ImageSliderLerper
    {
        private Image _slider;
        private float _desiredValue;
        private float _lastSetTimeStamp;
        private float _lastValue;

        private GameMechanicsParameters.BarsSettings _barsSettings;
        protected GameMechanicsParameters.BarsSettings BarsSettings
        {
            get
            {
                if (_barsSettings == null)
                {
                    _barsSettings = GameFlowController.i.GameMechanicsParameters.barsSettings;
                }

                return _barsSettings;
            }
        }

        public ImageSliderLerper(Image slider)
        {
            _slider = slider;
        }

        public float ValueToLerp
        {
            private get => _desiredValue;
            set
            {
                // Setting the same target again does not restart the easing.
                if(Math.Abs(_desiredValue - value) > Single.Epsilon)
                {
                    // start the lerping process again
                    _lastValue = _slider.fillAmount;
                    _desiredValue = value;
                    _lastSetTimeStamp = CGC.time;
                }
            }
        }

        public void InstantSetValue(float value)
        {
            // Start, target and displayed value all become equal, so CustomUpdate holds the bar
            // there.
            _slider.fillAmount = _lastValue = _desiredValue = value;
        }

        public void CustomUpdate()
        {
            // With lerpInterval 0.5 and 0.25 seconds since the target changed, t is 0.5 and the
            // bar sits halfway. Mathf.Lerp clamps t, so after the interval the bar stays at the
            // target.
            var t = (CGC.time - _lastSetTimeStamp) / BarsSettings.lerpInterval;

            _slider.fillAmount = Mathf.Lerp(_lastValue, ValueToLerp, t);
        }
    }
}
