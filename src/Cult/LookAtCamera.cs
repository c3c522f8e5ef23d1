/*
 * Billboard that faces the same way as the main camera. With fixPosition on, it sits above its
 * anchor at a fixed height yOffset, shifted by xOffset along x.
 */
using UnityEngine;

namespace Cult{
    public class LookAtCamera : MonoBehaviour
    {
        Transform parent;
        public float xOffset;
        public bool fixPosition = true;
        public float yOffset = 10;
        /// <summary>
        /// The anchor is the nearest OnMapObject in the parents, or this transform itself when
        /// there is none.
        /// </summary>
        void Awake() {
            if(GetComponentInParent<OnMapObject>() != null) {
                parent = GetComponentInParent<OnMapObject>().transform;
            }
            else {
                parent = transform;
            }
            if(fixPosition)
                transform.position = new Vector3(parent.position.x+xOffset , yOffset , parent.position.z);
        }
        private void OnEnable()
        {
            // Subscribed only while enabled and removed in OnDisable, so a disabled or destroyed
            // object gets no more canvas callbacks.
            Canvas.willRenderCanvases += OnCanvasRender;
            LookAtCam();

        }
        private void OnDisable()
        {
            Canvas.willRenderCanvases -= OnCanvasRender;

        }
        private void LookAtCam() {
            // -Vector3.back is forward, so this looks at a point ahead along the camera's forward
            // direction, with the camera's up as up.
            transform.LookAt(transform.position + CGC.i.PersonManager.MainCam.transform.rotation * -Vector3.back ,
            CGC.i.PersonManager.MainCam.transform.rotation * Vector3.up);
        }
        private void OnCanvasRender()
        {

            if(fixPosition)
                transform.position = new Vector3(parent.position.x+xOffset , yOffset , parent.position.z);

            // Orientation is only recalculated when the camera reports a change in position,
            // rotation or zoom; OnEnable orients once so the first frame faces the camera anyway.
            if (CGC.i.PersonManager.MainCam != null && CameraHasMoved())
            {
                LookAtCam();
            }

        }

        private bool CameraHasMoved()
        {

            return CGC.i.mouseCamera.positionChanged || CGC.i.mouseCamera.rotationChanged || CGC.i.mouseCamera.zoomChanged;
        }
    }
}
