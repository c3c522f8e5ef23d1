/*
 * Activation disables MouseCamera on the main camera. Each frame that forWho has a non-null first
 * entry, the camera is moved to that object without selecting it.
 */
using UnityEngine;

namespace Cult {
  public class CameraFollowsObjectJob : Job {
    private bool followObject;

    public override void activate() {
      base.activate();
      followObject = true;
      CGC.i.mainCamera.GetComponent<MouseCamera>().enabled = false;
    }

    private void Update() {
      if (forWho.Length > 0 && forWho[0] != null) {
        CGC.i.PersonManager.GotoPersonPositionButDontChoose(forWho[0].gameObject);
      }
    }
  }
}
