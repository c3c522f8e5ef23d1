/*
 * Keeps registered UIBlockingElement rectangles and reports whether a screen point lies outside
 * all of them. Awake publishes the static instance so elements can register in their own Start.
 * CheckButtons projects each element's position through the main camera taken from CGC.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class UIAllBlockingElements : MonoBehaviour
    {
        public List<UIBlockingElement> elements;

        private Camera camera;

        public Vector3 screenPos;
        public static UIAllBlockingElements instance { get; private set; }

        void Awake()
        {
            instance = this;
        }
        // Use this for initialization
        void Start()
        {
            if (CGC.i != null && CGC.i.PersonManager != null && CGC.i.PersonManager.MainCam != null)
            {
                camera = CGC.i.mainCamera;
            }
            camera = CGC.i.mainCamera;
        }

        public void addElement(UIBlockingElement element)
        {
            elements.Add(element);
        }

        public void endLevelCleanUp()
        {
            elements.Clear();
        }


        /// <summary>
        /// Returns false as soon as the point falls inside any active element's box, which is
        /// centered on the projected position and sized by the element's width and height. It
        /// returns true otherwise, including when no elements are registered.
        /// </summary>
        public bool CheckButtons(Vector3 touch)
        {
            foreach (UIBlockingElement element in elements)
            {
                if (element.gameObject.activeSelf)
                {
                    screenPos = camera.WorldToScreenPoint(element.gameObject.transform.position);

                    if (touch.x <= screenPos.x + (element.getWidth() / 2) &&
                       touch.x >= screenPos.x - (element.getWidth() / 2) &&
                       touch.y <= screenPos.y + (element.getHeight() / 2) &&
                       touch.y >= screenPos.y - (element.getHeight() / 2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
