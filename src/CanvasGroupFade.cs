/*
 * Fades a CanvasGroup out after a delay of delay seconds, then deactivates the object. The fade
 * lowers alpha by 0.01 about every 0.01 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasGroupFade : MonoBehaviour {

	public float delay;
	CanvasGroup canvasGroup;
	
	IEnumerator Start ()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		yield return new WaitForSeconds(delay);
		StartCoroutine(DoFade());
	}
	IEnumerator DoFade()
	{
		// Starting from alpha 1, this takes about 95 steps before it snaps to 0.
		while (canvasGroup.alpha > 0.05f)
		{
			canvasGroup.alpha -= 0.01f;
			yield return new WaitForSeconds(0.01f);
		}

		canvasGroup.alpha = 0;
		gameObject.SetActive(false);
	}
}
