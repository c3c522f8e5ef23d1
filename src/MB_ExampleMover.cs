/*
 * Each frame sets the position to (5, 5, 5), with the component at index axis (0–2) scaled by
 * sin(time).
 */
using UnityEngine;

public class MB_ExampleMover : MonoBehaviour
{
	public int axis;

	void Update()
	{
		Vector3 p = new Vector3(5f, 5f, 5f);
		p[axis] *= Mathf.Sin(Time.time);
		transform.position = p;
	}
}
