/*
 * Blinks a set of UI graphics between a default colour and a target colour. SetColor sets the
 * resting colour and stops any blink, and Blink starts a timed blink from CGC.time. CustomUpdate
 * must be called every frame to write the interpolated colour to all graphics.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult {
    public class GraphicColorBlinker {
        private Color _defaultColor;
        private Color _targetColor;

        private Graphic[] _targets;

        private float _blinkDuration;
        private bool _isBlinking;
        private float _interpolatingTimeStamp;

        private int _blinksNumber;

        private int _maxBlinksCount;

        public GraphicColorBlinker(params Graphic[] target) {
            _targets = target;
        }

        public void SetColor(Color color) {
            _defaultColor = color;
            UpdateTargetsColors(color);
            _isBlinking = false;
        }

        private void UpdateTargetsColors(Color color) {
            foreach (var graphic in _targets) {
                graphic.color = color;
            }
        }

        public void Blink(Color targetColor, float interval, int blinksCount = 2) {
            _targetColor = targetColor;
            _isBlinking = true;
            _blinkDuration = interval;
            _interpolatingTimeStamp = CGC.time;
            _maxBlinksCount = blinksCount;
            _blinksNumber = 0;
        }


        public void CustomUpdate() {
            if (_isBlinking) {
                float deltaTime = CGC.time - _interpolatingTimeStamp;

                Color color;
                if (deltaTime < _blinkDuration * _maxBlinksCount) {
                    // Each interval runs default, target, default. With an interval of 0.5,
                    // elapsed 0.125 gives sawTooth 0.5 and a half blend, 0.25 gives 1 and the full
                    // target colour, and 0.375 goes back to 0.5.
                    float sawTooth = (deltaTime % _blinkDuration / _blinkDuration) * 2;
                    float interpolateValue = Mathf.PingPong(sawTooth, 1);
                    color = Color.Lerp(_defaultColor, _targetColor, interpolateValue);
                }
                else {
                    // Once the elapsed time passes interval times blink count, the default colour
                    // is written back, and blinking ends after _maxBlinksCount such updates.
                    color = _defaultColor;
                    _blinksNumber++;
                    if (_blinksNumber >= _maxBlinksCount) {
                        _isBlinking = false;
                    }
                }

                UpdateTargetsColors(color);
            }
        }
    }
}
