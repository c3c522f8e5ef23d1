/*
 * Switches the object's material to a glow shader and tints its two glow colours with the current
 * colours of two neighbouring sectors. Update writes to the material only when exactly two
 * neighbours are set and either neighbour's colour has changed since the last write.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult {
    public class GradientInterpolator : MonoBehaviour {


        Shader gradient;

        public Texture2D text;

        public List<Sector> neighbours = new List<Sector>();

        /// <summary>
        /// Last colours written to the material, compared each frame to skip redundant writes.
        /// </summary>
        Color neighb1;
        Color neighb2;

        void Start() {
            gradient = Shader.Find("MK/MKGlow/Emission/Diffuse");

            GetComponent<Renderer>().material.shader = gradient;
            GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, 1f));
            GetComponent<Renderer>().material.SetColor("_MKGlowColor", new Color(1, 1, 1, 1f));
            GetComponent<Renderer>().material.SetTexture("_MKGlowTex", text);
        }

        private void Update() {
            if (neighbours.Count == 2) {
                if (neighb1 != neighbours[0].GetComponent<Sector>().currentColor || neighb2 != neighbours[1].GetComponent<Sector>().currentColor) {
                    neighb1 = neighbours[0].GetComponent<Sector>().currentColor;
                    neighb2 = neighbours[1].GetComponent<Sector>().currentColor;

                    GetComponent<Renderer>().material.SetColor("_MKGlowTexColor", neighb1);
                    GetComponent<Renderer>().material.SetColor("_MKGlowTexColor2", neighb2);
                }
            }
        }
    }
}
