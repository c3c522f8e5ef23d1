// Plain stand-in for DoozyUI's UIElement: Show/Hide switch the element's object on and off, with no animation.
using UnityEngine;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public bool isVisible;

        public void Show(bool instantAction)
        {
            isVisible = true;
            gameObject.SetActive(true);
        }

        public void Hide(bool instantAction)
        {
            isVisible = false;
            gameObject.SetActive(false);
        }
    }
}
