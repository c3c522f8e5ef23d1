/*
 * Restarts the attached particle system whenever the object is enabled and, on disable, switches
 * back on any cached renderer that was turned off. The renderers are cached in Awake and exposed
 * through Renderers so other code can toggle them.
 */
using UnityEngine;

namespace Cult
{
    [RequireComponent(typeof(ParticleSystem))]
    public class PlayParticleOnEnable : MonoBehaviour
    {
        private ParticleSystem _particleSystem;
        protected Renderer[] _particleRenderers;

        internal Renderer[] Renderers { get { return _particleRenderers; } }

        void Awake()
        {
            _particleSystem = GetComponent<ParticleSystem>();
            _particleRenderers = _particleSystem.GetComponentsInChildren<Renderer>();
        }

        void OnEnable()
        {
            _particleSystem.Play();
        }

        protected virtual void OnDisable()
        {
            // Re-enabling here means the next OnEnable shows the effect even if a renderer was
            // hidden meanwhile; subclasses may extend this.
            if (_particleRenderers != null)
            {
                foreach (var rend in _particleRenderers)
                {
                    if (rend != null)
                    {
                        rend.enabled = true;
                    }
                }
            }
        }
    }
}
