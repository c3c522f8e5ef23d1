/*
 * Loads light presets from the lightsColorsList text resource, splits the text on ", " into JSON
 * LightInfo entries, and drops entries whose color and intensity repeat. Each Space press, while
 * no fade is running, starts a fade of this Light's color and intensity to a preset. The preset is
 * chosen from the current light and the light before the last fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Cult
{
    public class LightChanger : MonoBehaviour
    {
        public LightInfo actualLight;
        private LightInfo lastLight;
        public List<LightInfo> lights;
        private Coroutine testInter;
        /// <summary>
        /// Both indexes point into lights after duplicates are dropped; Update needs at least
        /// max(actualLightIndex, finalLightIndex)+1 entries.
        /// </summary>
        public int actualLightIndex = 1;
        public int finalLightIndex = 2;

        private void Start()
        {
            lights = new List<LightInfo>();
            actualLight = new LightInfo();
            lastLight = new LightInfo();

            TextAsset textAsset = Resources.Load("lightsColorsList", typeof(TextAsset)) as TextAsset;
            string lightsListText = Encoding.UTF8.GetString(textAsset.bytes);
            string[] entries = lightsListText.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string entry in entries)
            {
                LightInfo light = JsonUtility.FromJson<LightInfo>(entry);
                if (!lights.Exists(x => x.color == light.color && x.intensity == light.intensity))
                {
                    lights.Add(light);
                }
            }

            actualLight.color = GetComponent<Light>().color;
            actualLight.intensity = GetComponent<Light>().intensity;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space) && testInter == null)
            {
                // Starting on preset 0 with the defaults, presses run 0, 1, 0, 2, 0, 1. From
                // preset 1 or 2 the light returns to 0, and from 0 it goes to 2 if it last came
                // from 1, otherwise to 1.
                if (actualLight.Compare(lights[actualLightIndex]) || actualLight.Compare(lights[finalLightIndex]))
                {
                    testInter = StartCoroutine(testInterpolation(lights[0]));
                }
                else if (lastLight.Compare(lights[actualLightIndex]))
                {
                    testInter = StartCoroutine(testInterpolation(lights[finalLightIndex]));
                }
                else
                {
                    testInter = StartCoroutine(testInterpolation(lights[actualLightIndex]));
                }
            }
        }

        private IEnumerator testInterpolation(LightInfo toSet)
        {
            Light light = GetComponent<Light>();
            float value = 0.05f;
            Color middle = actualLight.color;
            float middleIntesity = 0.0f;
            // lastLight keeps the light from before this fade, which Update's middle branch reads.
            lastLight = actualLight;

            // Both Lerps start from actualLight and raise their factor by 0.05 every 0.1 s. Lerp
            // clamps at 1, so the color reaches the target after about 20 steps, close to two
            // seconds.
            while (middle != toSet.color)
            {
                yield return new WaitForSeconds(0.1f);
                middleIntesity = Mathf.Lerp(actualLight.intensity, toSet.intensity, value);
                light.intensity = middleIntesity;
                middle = Color.Lerp(actualLight.color, toSet.color, value);
                light.color = middle;
                value += 0.05f;
            }

            light.intensity = toSet.intensity;
            light.color = toSet.color;
            actualLight = toSet;
            // Clearing the handle lets the next Space press start a new fade.
            testInter = null;
        }
    }
}
