/*
 * Reveals a Text component's starting content one character at a time. Start takes the text set in
 * the scene, clears the component and starts TypeText.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class TextOverTime : MonoBehaviour
    {
        public float letterPause = 0.2f;

        string message;
        Text textComp;

        void Start()
        {
            this.textComp = this.GetComponent<Text>();
            this.message = this.textComp.text;
            this.textComp.text = "";
            StartCoroutine(TypeText());
        }

        IEnumerator TypeText()
        {
            foreach (char letter in this.message.ToCharArray())
            {
                this.textComp.text += letter;
                // Each letter waits one frame plus letterPause scaled seconds. For example, "Hi"
                // with 0.2 takes about 0.4 seconds plus two frames.
                yield return 0;
                yield return new WaitForSeconds(this.letterPause);
            }
        }
    }
}
