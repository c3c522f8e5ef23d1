/*
 * Drives a circle fill effect through its renderer's material. SetFill shows the object and writes
 * a fill amount into the shader's circle-fill property, and Disable hides the object again.
 */
using System;

using UnityEngine;

namespace Cult {
    [Obsolete]
    public class ConversionCircle : MonoBehaviour {
        private Action _onDestroy;
        private Material _material;
        
        private const string SHADER_FILL_CIRCLE_PROPERTY = "_CircleFill";
        private const string SHADER_COLOR_PROPERTY = "_Color";

        private float ConvertingValue {
            // Clamp01 keeps the shader input in range; for example, 1.3 becomes 1 and -0.2 becomes
            // 0.
            set => _material.SetFloat(SHADER_FILL_CIRCLE_PROPERTY, Mathf.Clamp01(value));
        }

        private Color Color {
            set => _material.SetColor(SHADER_COLOR_PROPERTY, value);
        }

        private void Awake() {
            _material = GetComponent<Renderer>().material;
            ConvertingValue = 0;
        }

        internal void SetFill(float value) {
            Enable();
            ConvertingValue = value;
        }

        private void Enable() {
            gameObject.SetActive(true);
        }

        public void Disable() {
            gameObject.SetActive(false);
        }

        private void OnDestroy() {
            _onDestroy?.Invoke();
        }
    }
}
