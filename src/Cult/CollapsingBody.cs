/*
 * Waits timeToCollapse seconds and disables the colliders on this object and its active children.
 * It then destroys the object 0.7 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
	public class CollapsingBody : MonoBehaviour {
		public float timeToCollapse = 6;

		IEnumerator Start()
		{
			yield return new WaitForSeconds(timeToCollapse);
			// GetComponentsInChildren also returns this object's own colliders.
			var colliders = GetComponentsInChildren<Collider>().ToList();
			foreach (var collider in colliders)
			{
				collider.enabled = false;
			}
			yield return new WaitForSeconds(0.7f);
			Destroy(this.gameObject);
		}
	}
}
