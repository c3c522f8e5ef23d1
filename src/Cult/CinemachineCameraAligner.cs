/*
 * Each time it is enabled, copies the main camera's position and rotation onto this object.
 */
using UnityEngine;

namespace Cult
{
	public class CinemachineCameraAligner : MonoBehaviour {
		void OnEnable ()
		{
			transform.position = CGC.i.PersonManager.MainCam.transform.position;
			transform.rotation = CGC.i.PersonManager.MainCam.transform.rotation;
		}
	}
}
