/*
 * Tints a visual effect for a player: the local player's ally colour or otherwise the enemy colour
 * is applied to particle start colours, lights, projector materials and renderer materials,
 * skipping null entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class PlayersVFXColor : MonoBehaviour
    {

        [SerializeField]
        private List<ParticleSystem> _particles;
        [SerializeField]
        private List<Light> _lights;
        [SerializeField]
        private List<Projector> _projectors;
        [SerializeField]
        private List<Renderer> _renderers;
        
        private Color _playerColor;
        private bool _projectorMaterialsCopied;

        /// <summary>
        /// Compares the given player with the local player to choose the ally or enemy colour, then
        /// recolours everything.
        /// </summary>
        internal void Initialize(Player forWhichPlayer)
        {
            if (CGC.i.PlayersControler.localPlayer == forWhichPlayer)
            {
                _playerColor = CGC.i.colorCoding.runtimeColors.playersColors.allyColor;
            }
            else
            {
                _playerColor = CGC.i.colorCoding.runtimeColors.playersColors.enemyColor;
            }

            ChangeColors();
        }

        private void ChangeColors()
        {
            foreach (var particle in _particles)
            {
                if (particle != null)
                {
                    // The main module writes through to the particle system, so setting it on this
                    // local changes the effect.
                    var particleMain = particle.main;
                    particleMain.startColor = _playerColor;
                }
            }
            
            foreach (var light in _lights)
            {
                if (light != null)
                {
                    light.color = _playerColor;
                }
            }
            
            foreach (var projector in _projectors)
            {
                if (projector != null)
                {
                    // Projector.material is shared, so this projector gets its own copy (once, as the
                    // pooled effect is tinted again on every spawn) before tinting.
                    if (!_projectorMaterialsCopied)
                        projector.material = new Material(projector.material);
                    projector.material.color = _playerColor;
                }
            }
            // Set after the loop, so every projector is copied on the first pass.
            _projectorMaterialsCopied = true;

            foreach (var renderer in _renderers)
            {
                if (renderer != null)
                {
                    // Renderer.material gives this renderer its own material instance, so other
                    // users of the shared material are not tinted.
                    renderer.material.color = _playerColor;
                }
            }
        }
    }
}
