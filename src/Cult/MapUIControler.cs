/*
 * Turns pointer events on the minimap image into map actions through CGC.i.MapControler. A left
 * click recenters the camera and a right click sends the local player there. Holding the left
 * button keeps recentering every frame while the cursor stays over the minimap rect. Screen
 * positions are first converted into the minimap rect's local space, and the image's alpha
 * hit-test threshold decides which pixels accept clicks.
 */
using Cult;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
    public class MapUIControler : MonoBehaviour
    {
        bool leftButtonHeld = false;

        [SerializeField]
        private Image _minimapImage;

        [OnValueChanged("Change")]
        [SerializeField]
        private float treshold = 0.1f;

        /// <summary>
        /// Pixels with alpha below the threshold ignore raycasts, so at 0.1 a pixel with alpha 0.05
        /// takes no clicks. This runs in Start and again when the value is edited in the inspector.
        /// </summary>
        private void Change()
        {
            _minimapImage.alphaHitTestMinimumThreshold = treshold;
        }

        private void Start()
        {
            Change();
        }
        public void mapClicked (BaseEventData eventData)
        {
            PointerEventData data = eventData as PointerEventData;
            Vector2 pos = GetMinimapLocalPos(data.position);
            
            if (data.button == PointerEventData.InputButton.Left)
            {
                CGC.i.MapControler.TeleportOnMapClicked(pos);
            }
            if (data.button == PointerEventData.InputButton.Right)
            {
                CGC.i.MapControler.SendUnitToMapClickedPos(pos);
            }
        }

        public void mapClickedAndHeld(BaseEventData eventData)
        {
            PointerEventData data = eventData as PointerEventData;
            if (data.button == PointerEventData.InputButton.Left)
            {
                leftButtonHeld = true;
                Vector2 pos = GetMinimapLocalPos(data.position);
                CGC.i.MapControler.TeleportOnMapClicked(pos);
            }
        }

        Vector2 GetMinimapLocalPos(Vector2 mousePos)
        {
            Vector2 localCursor;
            // The null camera matches a screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(CGC.i.MapControler.minimapRect, mousePos, null, out localCursor);
            return localCursor;
        }

        public void mouseButtonUp(BaseEventData eventData)
        {
            leftButtonHeld = false;
        }

        private void Update()
        {
            if(leftButtonHeld)
            {

                // Only points inside the minimap rect move the camera. Dragging outside pauses
                // recentering until the cursor comes back or the button is released.
                if (RectTransformUtility.RectangleContainsScreenPoint(CGC.i.MapControler.minimapRect, Input.mousePosition))
                {
                    Vector2 localCursor;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(CGC.i.MapControler.minimapRect, Input.mousePosition, null, out localCursor);

                    CGC.i.MapControler.TeleportOnMapClicked(localCursor);
                }
            }
        }
    }
}
