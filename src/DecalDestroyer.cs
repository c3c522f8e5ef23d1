/*
 * Destroys its own GameObject once lifeTime seconds of scaled game time have passed after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 5f;

	// Use this for initialization
	IEnumerator Start ()
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
	}
}
