/*
 * Moves this UI box each frame to the screen position of a world point, and hides it while the
 * mouse is over it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
public class DialogBox : MonoBehaviour {
	public Text text;
	public Vector3 objectPos;
	public Vector3 offset;

	void LateUpdate()
	{
		transform.position = CGC.i.mainCamera.WorldToScreenPoint(objectPos);
	}

	public void MouseEnter()
	{
		gameObject.SetActive(false);
	}

	public void MouseExit()
	{
		gameObject.SetActive(true);
	}
}
}
