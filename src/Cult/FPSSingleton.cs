/*
 * Keeps references to the first-person controller, camera and HUD objects, and MakeMeParent
 * reparents those three under a given object, or under this one when none is passed.
 */
using UnityEngine;

namespace Cult
{
    public class FPSSingleton : MonoBehaviour
    {
        public GameObject FPSController;
        public GameObject FPSCamera;
        public GameObject FPSHUD;
        public GameObject rainFollow;

        void Awake()
        {

        }

        public void MakeMeParent(GameObject newParent = null)
        {
            if (newParent == null)
            {
                newParent = this.gameObject;
            }
            this.FPSController.transform.SetParent(newParent.transform);
            this.FPSCamera.transform.SetParent(newParent.transform);
            this.FPSHUD.transform.SetParent(newParent.transform);
        }
    }
}
