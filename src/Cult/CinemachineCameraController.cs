/*
 * While this camera object is enabled, the UI is flagged as drone-camera-active; releasing Escape
 * or Space twice hides this camera and shows the main camera again.
 */
using UnityEngine;

namespace Cult
{
    public class CinemachineCameraController : MonoBehaviour
    {
        bool skipUnlocked = false;

        private void OnEnable()
        {
            // Turn off Ui while in cam to prevent UI interaction
            CGC.i.uiController.droneCameraActive = true;
        }

        private void OnDisable()
        {
            CGC.i.uiController.droneCameraActive = false;
        }

        void Update()
        {
            // The first release only unlocks skipping, and because this check runs before the
            // unlock below, the same key-up cannot also exit; skipUnlocked is never reset, so a
            // later activation exits on one press.
            if (skipUnlocked)
            {
                if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Space))
                {
                    this.gameObject.SetActive(false);
                    CGC.i.PersonManager.MainCam.gameObject.SetActive(true);
                }
            }
            if (!skipUnlocked)
            {
                if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Space))
                {
                    skipUnlocked = true;
                }
            }
        }
    }
}
