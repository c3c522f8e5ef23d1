/*
 * Moves this object to the camera's position every frame. changeCamera swaps the target, and a
 * null camera is fetched again from CGC with that frame skipped.
 */
using UnityEngine;

namespace Cult { 
public class rainfolow : MonoBehaviour {

    public Camera CameraToFollow;
    Vector3 lastPosition = new Vector3(0, 0, 0);
    // Use this for initialization
    void Start () {
            CameraToFollow = CGC.i.mainCamera;
        }
	
	// Update is called once per frame
	void Update () {
            if (CameraToFollow == null)
            {
                CameraToFollow = CGC.i.mainCamera;
                return;
            }
        transform.position = CameraToFollow.transform.position;
        Vector3 p = CameraToFollow.transform.rotation.eulerAngles;
        p.x = 27;
        p.z = 0;
    }
        public void changeCamera(Camera cam)
        {
            CameraToFollow = cam;
        }
}
}
