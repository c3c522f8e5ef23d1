/*
 * Logs an obsolete-script warning on enable. After 0.1 seconds it asks the pool manager to despawn
 * this object afterTime seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public class DespawnAfterTime : MonoBehaviour {

		public float afterTime = 5;

		void OnEnable()
		{
			Debug.LogWarning($"Despawn After Time: obsolete script attached to: {gameObject} {gameObject.name}");
			StartCoroutine(WaitUntilObjectRegisteredInPool());
		}

		IEnumerator WaitUntilObjectRegisteredInPool()
		{
			// The short wait comes before the pool call, as the coroutine's name describes.
			yield return new WaitForSeconds(.1f);
			CGC.i.poolManager.Despawn(gameObject, afterTime);
		}
	}
}
