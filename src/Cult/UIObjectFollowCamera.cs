/*
 * Keeps a screen-space UI element over a world object. The canvas rect is read once the main
 * canvas exists. Each update maps the followed transform's offset point from viewport space to
 * canvas-centred coordinates, then pushes it outward horizontally. CustomUpdate, driven from
 * outside, hides the element in drone-camera mode and otherwise repositions it only when the mouse
 * camera moved or alwaysUpdate is set.
 */
using UnityEngine;

namespace Cult
{
    public class UIObjectFollowCamera : MonoBehaviour
    {
        public Vector3 offset;
        public float borderOffsetConstant = 25f;
        public Vector3 screenOffset;
        public bool alwaysUpdate = false;
        
        private bool _initialized = false;
        private Rect _rect;
        private Transform _followed;
        private Camera _mainCamera;
        private MainUIControler _mainUiControler;

        #region Properties
        private Camera MainCamera
        {
            get
            {
                if (_mainCamera == null)
                {
                    _mainCamera = CGC.i.mainCamera;
                }
                return _mainCamera;
            }
        }

        public MainUIControler UiController
        {
            get
            {
                if (_mainUiControler == null)
                {
                    _mainUiControler = CGC.i.uiController;
                }
                return _mainUiControler;
            }
        }

        public Transform Followed
        {
            get { return _followed; }
            // Setting a target repositions the element at once, provided the canvas rect is ready.
            set
            {
                _followed = value;
                UpdateScreenPosition();
            }
        }
        #endregion

        private System.Collections.IEnumerator Start()
        {
            // Polls every half second until the UI controller and its canvas exist. Until then
            // _initialized is false and UpdateScreenPosition does nothing.
            while (UiController == null || UiController.mainCanvas == null)
            {
                yield return new WaitForSeconds(.5f);
            }
            _rect = CGC.i.uiController.mainCanvas.GetComponent<RectTransform>().rect;
            _initialized = true;
        }

        private void OnEnable()
        {
            UpdateScreenPosition();
        }

        public void UpdateScreenPosition()
        {
            if (Followed != null && _initialized)
            {
                Vector3 worldPos = Followed.TransformPoint(offset);
                Vector3 localPos = this.MainCamera.WorldToViewportPoint(worldPos);
                // Viewport coordinates run from 0 to 1. Subtracting 0.5 centres them, so with a
                // 1920-wide canvas a viewport x of 0.75 becomes 0.25 × 1920 = 480.
                localPos = localPos - 0.5f * Vector3.one;
                localPos.z = 0;

                localPos.x *= _rect.width;
                localPos.y *= _rect.height;

                Vector3 horizontalOffset = new Vector3(GetHorizontalOffset(localPos),0f,0f);

                transform.localPosition = localPos + screenOffset + horizontalOffset;
            }
        }

        private float GetHorizontalOffset(Vector3 screenPosition)
        {
            // Grows with distance from the centre. With x = 480, the default constant of 25 and
            // ScreenScale.x = 1, the element shifts another 19.2 units outward.
            return screenPosition.x / (borderOffsetConstant * UiController.ScreenScale.x);
        }

        internal void CustomUpdate()
        {
            if(UiController.droneCameraActive)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
                // Recomputing only after pan, zoom or rotation skips the work on frames where the
                // view is unchanged.
                if (this.alwaysUpdate || CGC.i.mouseCamera.positionChanged || CGC.i.mouseCamera.zoomChanged || CGC.i.mouseCamera.rotationChanged)
                {
                    this.UpdateScreenPosition();
                }

            }
        }
    }
}
