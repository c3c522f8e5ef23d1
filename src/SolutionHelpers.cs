/*
 * A coroutine that waits the given number of seconds in real time, unaffected by Time.timeScale,
 * yielding once per frame.
 */
using UnityEngine;
using System.Collections;

public class SolutionHelpers : MonoBehaviour
{
	public static IEnumerator WaitForRealTime(float delay)
	{
		while(true) {
			float pauseEndTime = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < pauseEndTime)
			{
				yield return 0;
			}
			break;
			
		}
		
	}
}
