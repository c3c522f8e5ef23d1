/*
 * Shows one caption after a delay. The StartingText coroutine waits delayTime, fades the text in,
 * holds it, fades it out and then deactivates the object. At any step where the object is
 * inactive, it waits in 0.05 s slices and does not count the step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextPrefab : MonoBehaviour
{
    public float delayTime;
    public float showingTime;
    public string textToShow;
    public Text TextObject;
    private float fadeSpeed;
    bool activated = false;

    public bool active = true;

    public void ConfigurateText(float delayTime, float showingTime, string textToShow)
    {
        this.delayTime = delayTime;
        this.showingTime = showingTime;
        this.textToShow = textToShow;
        TextObject.text = this.textToShow;
    }

    private void OnEnable()
    {
        // The coroutine runs on the first enable, and again on a later enable if it was interrupted before finishing.
        if(!activated || active)
        {
            StartCoroutine("StartingText");
            activated = true;
        }
    }

    IEnumerator StartingText()
    {
        yield return new WaitForSeconds(delayTime);
        TextObject.text = textToShow;
        // With showingTime s, the fade-in and fade-out each take 20 steps and the hold takes 40,
        // all of s/80 each. A full run therefore takes delayTime plus s.
        fadeSpeed = showingTime / 80;
        TextObject.color = new Color(0, 0, 0, 0);

        for (int j = 0; j < 20; j++)
        {
            if (gameObject.activeSelf)
            {
                // The factor is fadeSpeed × j, so later steps move a larger share toward white.
                // Lerp clamps the factor at 1.
                TextObject.color = Color.Lerp(TextObject.color, Color.white, fadeSpeed * j);
                yield return new WaitForSeconds(fadeSpeed);
            }
            else
            {
                j--;
                yield return new WaitForSeconds(0.05f);
            }
        }

        for (int j = 0; j < 40; j++)
        {
            if (gameObject.activeSelf)
            {
                
                yield return new WaitForSeconds(fadeSpeed);
            }
            else
            {
                j--;
                yield return new WaitForSeconds(0.05f);
            }
        }

        for (int j = 0; j < 20; j++)
        {
            if (gameObject.activeSelf)
            {
                TextObject.color = Color.Lerp(TextObject.color, Color.clear, fadeSpeed * j);
                yield return new WaitForSeconds(fadeSpeed);
            }
            else
            {
                j--;
                yield return new WaitForSeconds(0.05f);
            }
        }

        // Marked finished before deactivating, so a later OnEnable does not replay a completed
        // run.
        active = false;

        gameObject.SetActive(false);
    }
}
