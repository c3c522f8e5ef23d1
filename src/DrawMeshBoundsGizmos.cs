/*
 * While the object is selected, draws each listed renderer's world bounds as a yellow wire box
 * with a small sphere at its centre.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawMeshBoundsGizmos : MonoBehaviour {

	public List<Renderer> renderers = new List<Renderer>();

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		foreach (Renderer r in renderers)
		{
			Gizmos.DrawSphere(r.bounds.center, 0.1f);
			Gizmos.DrawWireCube(r.bounds.center, r.bounds.size);
		}
	}
}
