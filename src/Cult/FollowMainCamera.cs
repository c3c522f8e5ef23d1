/*
 * Copies the main camera's position onto this object every frame.
 */
using UnityEngine;

#pragma warning disable 1591

namespace Cult {
	public class FollowMainCamera : MonoBehaviour {
		Camera mainCam;
		void Awake() {
			mainCam = CGC.i.mainCamera;
		}

		void Update() {
			transform.position = mainCam.transform.position;
		}
    }
}
