/*
 * Scrolls the main texture offset of a renderer's shared material over time, in edit mode as well
 * as play mode. Flags choose which axes move at _scrollSpeed.
 */
using UnityEngine;

namespace Cult
{
    [ExecuteInEditMode]
    public class MainTextureOffsetMovement : MonoBehaviour
    {
        [SerializeField] private bool _start;
        [SerializeField] private bool _xOffset;
        [SerializeField] private bool _yOffset;
        [SerializeField] private Renderer _renderer;
        private Material _material;
        [SerializeField] private float _scrollSpeed = 0.5f;

        void Start()
        {
            // Replaces whatever renderer was assigned in the inspector with the one on this
            // object.
            _renderer = GetComponent<Renderer>();
            // The shared material is edited, so every renderer using it scrolls together.
            _material = _renderer.sharedMaterial;
        }

        private void OnRenderObject()
        {
            if (_start)
            {
                var yOffset = CGC.time * _scrollSpeed;
                var xOffset = CGC.time * _scrollSpeed;

                if (!_xOffset)
                {
                    yOffset = 0;
                }

                if (!_yOffset)
                {
                    xOffset = 0;
                }
                // Despite the variable names, the x component is kept only when _xOffset is set
                // and y only when _yOffset is set. With speed 0.5 and CGC.time 4, enabling both
                // gives (2, 2).
                _material.mainTextureOffset = new Vector2(yOffset, xOffset);
            }
        }
    }
}
