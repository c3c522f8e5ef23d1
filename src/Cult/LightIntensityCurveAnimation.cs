/*
 * Pulses a Light's intensity by multiplying a base intensity, captured by UpdateColor, by an
 * animation curve sampled at game time with ping-pong wrapping.
 */
using UnityEngine;

namespace Cult {
    public class LightIntensityCurveAnimation : CurveAnimation {
        [SerializeField]
        internal AnimationCurve animationCurve;
        private Light _light;

        private Color _emissionColorAtStart;
        private float _lightIntensityAtStart;

        private void Start() {
            _light = GetComponent<Light>();
            UpdateColor();
        }

        private void Update() {
            animationCurve.preWrapMode = WrapMode.PingPong;
            animationCurve.postWrapMode = WrapMode.PingPong;
            _light.intensity = _lightIntensityAtStart * animationCurve.Evaluate(Time.time);
        }

        public override void UpdateColor() {
            // Captures the light's current intensity as the base, so calling it mid-animation
            // makes later frames scale from the animated value.
            _lightIntensityAtStart = _light.intensity;
        }
    }
}
