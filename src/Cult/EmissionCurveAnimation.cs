/*
 * Pulses a renderer's emission each frame by multiplying the colour captured at start by an
 * animation curve sampled at game time.
 */
using UnityEngine;

namespace Cult
{
    public class EmissionCurveAnimation : CurveAnimation
    {
        [SerializeField]
        internal AnimationCurve animationCurve;

        private Color _emissionColorAtStart;
        private Renderer _renderer;

        private void Start()
        {
            _renderer = GetComponent<Renderer>();
            UpdateColor();
        }

        private void Update()
        {
            // The wrap modes are set every frame so the curve repeats back and forth past its
            // first and last keys.
            animationCurve.preWrapMode = WrapMode.PingPong;
            animationCurve.postWrapMode = WrapMode.PingPong;
            _renderer.material.SetVector("_EmissionColor", _emissionColorAtStart * animationCurve.Evaluate(Time.time));
        }

        /// <summary>
        /// Call this after the emission colour is changed elsewhere; otherwise Update keeps scaling
        /// the old base colour.
        /// </summary>
        public override void UpdateColor()
        {
            _emissionColorAtStart = _renderer.material.GetColor("_EmissionColor");
        }
    }
}
