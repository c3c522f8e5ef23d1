/*
 * Plays a sequence of captions on a UI Text, one after another. Each entry's time sets how long
 * that caption fades in, stays and fades out. setTexts stores the strings and copies the times,
 * StartThisShittyText starts the showingText coroutine, and Awake exposes the component as a
 * static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class SolutionText : MonoBehaviour {

    public static SolutionText instance { get; set; }
    public Text text;
    private float startingPoint;
    public string[] texts;
    public float[] times;
    private float fadeSpeed;

    public string textString = "Nothing to show here";

    public void setTexts(string[] newTexts, float[] newTimes)
    {
        this.texts = newTexts;
        this.times = new float[newTimes.Length];
        for (int i = 0; i < newTimes.Length; ++i)
        {
            this.times[i] = newTimes[i];
        }
    }
	
	IEnumerator showingText()
    {
        // The loop runs over times, so texts needs at least as many entries as times.
        for (int i = 0; i < times.Length; i++)
        {
            text.text = texts[i];
            fadeSpeed = times[i]/80;
            text.color = new Color(0, 0, 0, 0);

            // For a time t, each fade is 20 waits of t/80, which is t/4, and the hold is t/2. One
            // caption therefore lasts about t.
            for (int j = 0; j < 20; j++)
            {
                // The Lerp factor fadeSpeed × j grows each step, and Lerp clamps it at 1.
                text.color = Color.Lerp(text.color, Color.white, fadeSpeed * j);
                yield return new WaitForSeconds(times[i]/80);
            }

            yield return new WaitForSeconds(times[i]/2);

            for (int j = 0; j < 20; j++)
            {
                text.color = Color.Lerp(text.color, Color.clear, fadeSpeed * j);
                yield return new WaitForSeconds(times[i]/80);
            }
        }
    }

    void moveY(float howMuch)
    {
        GameObject go = this.gameObject.GetComponentInChildren<RectTransform>().gameObject.GetComponentInChildren<RectTransform>().gameObject;
        go.transform.position = new Vector3(go.transform.position.x, howMuch, go.transform.position.z);
    }

    private void Awake()
    {
        SolutionText.instance = this;
    }

    public void StartThisShittyText()
    {
        StartCoroutine("showingText");
    }
}
