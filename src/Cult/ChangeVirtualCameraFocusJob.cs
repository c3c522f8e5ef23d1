/*
 * Points a Cinemachine virtual camera at focusOn, using the assigned camera or else the first one
 * under the main camera. If changeParentPosition is set, it also moves the camera's parent.
 */
using Cinemachine;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult {
  public class ChangeVirtualCameraFocusJob : Job {
    [Required]
    public OnMapObject focusOn;
    public CinemachineVirtualCamera virtualCamera;
    public bool changeParentPosition;
    public Vector3 offsetFromFocusOn = new Vector3(40, 0, 20);

    public override void activate() {
      base.activate();
      CinemachineVirtualCamera cinemachine = virtualCamera != null
        ? virtualCamera
        : CGC.i.mainCamera.GetComponentInChildren<CinemachineVirtualCamera>();
      if (cinemachine != null && focusOn != null) {
        cinemachine.LookAt = focusOn.transform;
        if (changeParentPosition) {
          // The parent keeps its height and moves to focusOn's x and z plus the offset. For
          // example, focus (100,5,50), parent y 30 and offset (40,0,20) give (140,30,70).
          cinemachine.transform.parent.position = new Vector3(focusOn.transform.position.x, cinemachine.transform.parent.position.y, focusOn.transform.position.z) + offsetFromFocusOn;
        }
      }
    }
  }
}
