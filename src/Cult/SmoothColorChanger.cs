/*
 * Cross-fades an object's colors between entries read from the colorsList resource. Start parses
 * the resource into unique ColorInfo entries and reads the start and end colors from each material
 * using the Color_Interpolation2 shader. Pressing Space while no fade runs picks a target and
 * starts testInterpolation. That coroutine writes the target as the second color, raises
 * _Interpolationlevel over time, then copies the target into the first color and resets the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class SmoothColorChanger : MonoBehaviour
    {
        public ColorInfo actualColor;
        public ColorInfo finalColor;
        private ColorInfo lastColor; 
        public List<ColorInfo> colors;
        private Coroutine testInter;

        public int actualColorIndex = 1;
        public int finalColorIndex = 2;

        private void Start()
        {
            colors = new List<ColorInfo>();
            actualColor = new ColorInfo();
            finalColor = new ColorInfo();
            lastColor = new ColorInfo();
            TextAsset file = (TextAsset)Resources.Load("colorsList", typeof(TextAsset));
            string jsonStr = System.Text.Encoding.UTF8.GetString(file.bytes);
            // The text is split on ", " and each piece is parsed as its own ColorInfo JSON object.
            // Entries matching an earlier one in color, glow and emission are dropped.
            string[] tempSplit = jsonStr.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string p in tempSplit)
            {
                ColorInfo color = JsonUtility.FromJson<ColorInfo>(p);
                if (!colors.Exists(x => x.color == color.color && x.glow == color.glow && x.emission == color.emission))
                {
                    colors.Add(color);
                }
            }

            foreach (Material m in this.GetComponent<Renderer>().materials)
            {
                if (m.shader == Shader.Find("Shader Forge/Color_Interpolation2"))
                {
                    actualColor.color = m.GetColor("_Color_1");
                    actualColor.glow = m.GetFloat("_Glow");
                    actualColor.emission = m.GetFloat("_Emission1");   

                    finalColor.color = m.GetColor("_Color_2");
                    finalColor.glow = m.GetFloat("_Glow2");
                    finalColor.emission = m.GetFloat("_Emission2");
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            
            if (Input.GetKeyDown(KeyCode.Space) && testInter==null)
            {
                // From the actual or final entry the target is entry 0. Otherwise the final entry
                // is chosen if the color before the last fade matched the actual entry, and the
                // actual entry if not. Entry 0 therefore sits between visits to the two indexed
                // entries.
                if (actualColor.Compare(colors[actualColorIndex]) || actualColor.Compare(colors[finalColorIndex]) )
                {
                    testInter = StartCoroutine(testInterpolation(colors[0]));
                }
                else if (lastColor.Compare(colors[actualColorIndex]))
                {
                    testInter = StartCoroutine(testInterpolation(colors[finalColorIndex]));
                }
                else
                {
                    testInter = StartCoroutine(testInterpolation(colors[actualColorIndex]));
                }
            }
        }

        IEnumerator testInterpolation(ColorInfo toSet)
        {
            float value = 0;
            // Each matching material fades in turn, since the loop waits inside the foreach; they
            // do not fade together.
            foreach (Material m in GetComponent<Renderer>().materials)
            {
                if (m.shader == Shader.Find("Shader Forge/Color_Interpolation2"))
                {
                    m.SetColor("_Color_2", toSet.color);
                    m.SetFloat("_Glow2", toSet.glow);
                    m.SetFloat("_Emission2", toSet.emission);

                    lastColor.color = m.GetColor("_Color_1");
                    lastColor.glow = m.GetFloat("_Glow");
                    lastColor.emission = m.GetFloat("_Emission1");


                    // value rises by 0.025 every 0.05 s, so one fade takes about 40 steps, roughly
                    // two seconds.
                    while (value < 1)
                    {
                        yield return new WaitForSeconds(0.05f);
                        m.SetFloat("_Interpolationlevel", value);
                        value += 0.025f;
                    }

                    // The target becomes the first color and the level returns to 0, so the
                    // material shows the target with no blend pending.
                    actualColor = toSet;

                    value = 0;
                    m.SetColor("_Color_1", toSet.color);
                    m.SetFloat("_Glow", toSet.glow);
                    m.SetFloat("_Emission1", toSet.emission);
                    m.SetFloat("_Interpolationlevel", value);

                }
            }

            // Clearing the handle lets Update accept the next Space press.
            testInter = null;
        }
    }
}
